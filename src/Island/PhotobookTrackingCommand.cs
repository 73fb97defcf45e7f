/*
 * Sends one photobook tracking event under the given caller id. The event holds the user action
 * and the count of unfinished puzzles, plus the photo id when one is set.
 */
using System.Collections.Generic;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Services;

namespace Alsanor.Adv5.Island
{
	public class PhotobookTrackingCommand : ICommand
	{
		private string callerId;
		private string userAction;
		/// <summary>
		/// Defaults to empty, which leaves the photo key out of the event.
		/// </summary>
		private string photoId = string.Empty;

		public PhotobookTrackingCommand(string callerId, string userAction)
		{
			this.callerId = callerId;
			this.userAction = userAction;
		}

		/// <summary>
		/// A call with only two arguments binds to the two-parameter constructor above, not to this
		/// one with its default.
		/// </summary>
		public PhotobookTrackingCommand(string callerId, string userAction, string photoId = "")
		{
			this.callerId = callerId;
			this.userAction = userAction;
			this.photoId = photoId;
		}

		[Inject] public ITrackingService TrackingService { protected get; set; }
		[Inject] public PhotobookStateService PhotobookStateService { private get; set; }

		public void Execute()
		{
			var dict = new Dictionary<string, object>
			{
				{TrackingKeys.StarBox.UserAction, userAction},
				{TrackingKeys.Purchase.E1, PhotobookStateService.UnfinishedPuzzles}
			};
			// Subtype1 is added only for a non-empty photo id.
			if (!photoId.IsNullOrEmpty())
			{
				dict.Add(TrackingKeys.Subtype1, photoId);
			}

			TrackingService.Track(callerId, dict);
		}
	}
}
