/*
 * Persists social-feature counters and flags for Facebook, Google Play Games and a merge popup,
 * and wraps each in a small service. SocialState nests a FacebookState and a GooglePlayGamesState,
 * serialized under "fb" and "gpgs". SocialStateService.Init stores it and creates one sub-service
 * per nested state through InjectionFactory, handing each the same object so their writes land in
 * the SocialState. Every state setter calls Assert.InWriteMode before writing.
 */
using System;
using Newtonsoft.Json;
using Alsanor.Adv5.Core;

namespace Alsanor.Adv5.Services
{
	public class FacebookState 
	{
		[System.ComponentModel.DefaultValue(0)]
		[JsonProperty("fb_cnnct_displayed")]
		int fbConnectDisplayedCount;

		[System.ComponentModel.DefaultValue(0)]
		[JsonProperty("fb_cnnct_closed")]
		int fbConnectClosedCount;

		[System.ComponentModel.DefaultValue(0)]
		[JsonProperty("fb_cnnct_success_displayed")]
		int fbConnectSuccessDisplayedCount;

		[System.ComponentModel.DefaultValue("")]
		[JsonProperty("fb_id")]
		string fbUserId = string.Empty;

		[System.ComponentModel.DefaultValue(false)]
		[JsonProperty("fb_reward")]
		bool fbRewardAvailable;

		/// <summary>
		/// MinValue means the reminder time check passes at once.
		/// </summary>
		[JsonConverter(typeof(UnixDateTimeConverter))]
		[JsonProperty("fb_reminder")]
		DateTime fbConnectReminder = DateTime.MinValue;

		/// <summary>
		/// Starts at FacebookLoginRemindersMax, so ShouldRemindFacebookConnect and
		/// ShouldShowTitleLoginScreen return false until the count is set below that maximum.
		/// </summary>
		[System.ComponentModel.DefaultValue(SocialConstants.FacebookLoginRemindersMax)]
		[JsonProperty("fb_rem_count")]
		int fbConnectReminderCount = SocialConstants.FacebookLoginRemindersMax;

		[JsonIgnore]
		public int FbConnectDisplayedCount
		{
			get { return fbConnectDisplayedCount; }
			set
			{
				Assert.InWriteMode ();
				fbConnectDisplayedCount = value;
			}
		}

		[JsonIgnore]
		public int FbConnectClosedCount
		{
			get { return fbConnectClosedCount; }
			set
			{
				Assert.InWriteMode ();
				fbConnectClosedCount = value;
			}
		}

		[JsonIgnore]
		public int FbConnectSuccessDisplayedCount
		{
			get { return fbConnectSuccessDisplayedCount; }
			set
			{
				Assert.InWriteMode ();
				fbConnectSuccessDisplayedCount = value;
			}
		}

		[JsonIgnore]
		public string FbUserId
		{
			get { return fbUserId; }
			set
			{
				Assert.InWriteMode ();
				fbUserId = value;
			}
		}

		[JsonIgnore]
		public bool FbRewardAvailable
		{
			get { return fbRewardAvailable; }
			set
			{
				Assert.InWriteMode ();
				fbRewardAvailable = value;
			}
		}

		[JsonIgnore]
		public DateTime FbConnectReminder
		{
			get { return fbConnectReminder; }
			set
			{
				Assert.InWriteMode ();
				fbConnectReminder = value;
			}
		}

		[JsonIgnore]
		public int FbConnectReminderCount
		{
			get { return fbConnectReminderCount; }
			set
			{
				Assert.InWriteMode ();
				fbConnectReminderCount = value;
			}
		}
	}

	public class FacebookStateService
	{
		FacebookState state;

		/// <summary>
		/// Takes the state through its constructor, while Scheduler and FacebookService are
		/// injected properties.
		/// </summary>
		public FacebookStateService(FacebookState state)
		{
			this.state = state;
		}

		[Inject]
		public IScheduler Scheduler 
		{ private get; set; }

		[Inject]
		public IFacebookService FacebookService 
		{ private get; set; }

		public void SetFacebookConnectReminder()
		{
			// Each call uses up one reminder and pushes the next one three days past the current
			// time.
			state.FbConnectReminderCount++;
			state.FbConnectReminder = Scheduler.UtcNow.AddDays(3d);
		}

		public bool ShouldRemindFacebookConnect()
		{
			// Example: with a reminder set at noon three days ahead and the count below the
			// maximum, this is false until that noon and true from then on; once the count reaches
			// the maximum it stays false.
			return Scheduler.UtcNow >= state.FbConnectReminder && state.FbConnectReminderCount < SocialConstants.FacebookLoginRemindersMax;
		}

		public bool ShouldShowTitleLoginScreen()
		{
			// Ignores the reminder time and depends only on the reminder count.
			return state.FbConnectReminderCount < SocialConstants.FacebookLoginRemindersMax;
		}

		public void IncreaseFbConnectDisplayedCount()
		{
			state.FbConnectDisplayedCount++;
		}

		public int GetFbConnectDisplayedCount()
		{
			return state.FbConnectDisplayedCount;
		}

		public void IncreaseFbConnectClosedCount()
		{
			state.FbConnectClosedCount++;
		}

		public int GetFbConnectClosedCount()
		{
			return state.FbConnectClosedCount;
		}

		public void IncreaseFbConnectSuccessDisplayedCount()
		{
			state.FbConnectSuccessDisplayedCount++;
		}

		public int GetFbConnectSuccessDisplayedCount()
		{
			return state.FbConnectSuccessDisplayedCount;
		}

		public void SetRewardClaimed()
		{
			state.FbRewardAvailable = false;
		}

		public bool CanClaimFacebookReward()
		{
			// Reads the persisted flag, which defaults to false.
			return state.FbRewardAvailable;
		}

		public void SetGameStateFacebookUserId () 
		{
			// Copies the id reported by FacebookService into the persisted state.
			state.FbUserId = FacebookService.FacebookId();
		}
	}

	public class GooglePlayGamesState
	{
		/// <summary>
		/// Defaults to authenticated, so IsConnected is true until Disconnect is called.
		/// </summary>
		[System.ComponentModel.DefaultValue(true)]
		[JsonProperty("gpgs")]
		bool isAchievementServiceAuthenticated = true;

		[JsonIgnore]
		public bool IsAchievementServiceAuthenticated
		{
			get { return isAchievementServiceAuthenticated; }
			set
			{
				Assert.InWriteMode ();
				isAchievementServiceAuthenticated = value;
			}
		}
	}

	public class GooglePlayGamesStateService
	{
		GooglePlayGamesState state;

		public GooglePlayGamesStateService(GooglePlayGamesState state)
		{
			this.state = state;
		}

		public void Connect()
		{
			state.IsAchievementServiceAuthenticated = true;
		}

		public void Disconnect()
		{
			state.IsAchievementServiceAuthenticated = false;
		}

		public bool IsConnected()
		{
			return state.IsAchievementServiceAuthenticated;
		}
	}

	public class SocialState
	{
		[System.ComponentModel.DefaultValue(0)]
		[JsonProperty("mrg_displayed")]
		int mergePopupDisplayedCount;

		/// <summary>
		/// Field initializers give a fresh SocialState usable nested states before any JSON is
		/// read.
		/// </summary>
		[JsonProperty("fb")]
		public FacebookState FacebookState = new FacebookState();

		[JsonProperty("gpgs")]
		public GooglePlayGamesState GooglePlayGamesState = new GooglePlayGamesState();

		[JsonIgnore]
		public int MergePopupDisplayedCount
		{
			get { return mergePopupDisplayedCount; }
			set
			{
				Assert.InWriteMode ();
				mergePopupDisplayedCount = value;
			}
		}
	}

	public class SocialStateService 
	{
		SocialState state;

		[Inject]
		public InjectionFactory InjectionFactory { private get; set; }

		public FacebookStateService FacebookStateService { get; private set; }
		public GooglePlayGamesStateService GooglePlayGamesStateService { get; private set; }

		public void Init(SocialState state)
		{
			this.state = state;

			// Sub-services exist only after Init; before that both properties are null.
			CreateSubServices ();
		}

		private void CreateSubServices()
		{
			// The nested state is passed as a construction argument, matching
			// FacebookStateService's one-parameter constructor.
			FacebookStateService = InjectionFactory.Create<FacebookStateService>(state.FacebookState);
			GooglePlayGamesStateService = InjectionFactory.Create<GooglePlayGamesStateService>(state.GooglePlayGamesState);
		}

		public void IncreaseMergeDisplayedCount()
		{
			state.MergePopupDisplayedCount++;
		}

		public int GetMergeDisplayedCount()
		{
			return state.MergePopupDisplayedCount;
		}
	}

}
