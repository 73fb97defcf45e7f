/*
 * Maps a show result to its tracking value: Success becomes End, Cancelled becomes Cancel, and any
 * other result, such as Failure, becomes Fail.
 */
namespace Alsanor.Adv5.Services
{
	public static class VideoAdResultExtension
	{
		public static string ToTrackingValue(this VideoAdResult result)
		{
			switch (result)
			{
				case VideoAdResult.Success:
					return TrackingValues.VideoAds.End;
				case VideoAdResult.Cancelled:
					return TrackingValues.VideoAds.Cancel;
				default:
					return TrackingValues.VideoAds.Fail;
			}
		}
	}
}
