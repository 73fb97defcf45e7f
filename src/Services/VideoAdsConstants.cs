/*
 * Chooses the ad unit id for each ad placement. On the CI environment, an id stored in PlayerPrefs
 * under AdUnitIdDev takes precedence; otherwise DeviceUtils.IsTablet picks the tablet or the phone
 * constant. The choice is made again on every read, so a changed PlayerPrefs value applies from
 * the next read on.
 */
using UnityEngine;
using Alsanor.Adv5.Core;
using Alsanor.Services.Extensions;
using NLog;

namespace Alsanor.Adv5.Services
{
	public static class VideoAdsConstants
	{
		private const string EnergyDiscountPhoneAdUnitId = "YOUR_ENERGY_DISCOUNT_PHONE_AD_UNIT_ID";
		private const string EnergyDiscountTabletAdUnitId = "YOUR_ENERGY_DISCOUNT_TABLET_AD_UNIT_ID";

		private const string LandmarkPhoneAdUnitId = "YOUR_LANDMARK_PHONE_AD_UNIT_ID";
		private const string LandmarkTabletAdUnitId = "YOUR_LANDMARK_TABLET_AD_UNIT_ID";

		public static string EnergyDiscountAdUnitId
		{
			get
			{
				// Outside CI the PlayerPrefs value is never read.
				if (AppEnvironment.GetCurrent() == AppEnvironment.CI)
				{
					var adIdDev = PlayerPrefs.GetString(PlayerPrefsConstants.AdUnitIdDev);
					if (adIdDev.IsNotNull())
					{
						return adIdDev;
					}
				}

				return DeviceUtils.IsTablet() ? EnergyDiscountTabletAdUnitId : EnergyDiscountPhoneAdUnitId;
			}
		}

		public static string LandmarkAdUnitId
		{
			get
			{
				if (AppEnvironment.GetCurrent() == AppEnvironment.CI)
				{
					var adIdDev = PlayerPrefs.GetString(PlayerPrefsConstants.AdUnitIdDev);
					if (adIdDev.IsNotNull())
					{
						return adIdDev;
					}
				}

				return DeviceUtils.IsTablet() ? LandmarkTabletAdUnitId : LandmarkPhoneAdUnitId;
			}
		}
	}
}
