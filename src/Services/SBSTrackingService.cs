/*
 * Drives the static Tracking client. Init points the client at the environment's tracking URL,
 * registers the environment provider and the session callbacks, and restores the funnel steps
 * already sent. Default providers add parameters to every call. Custom providers are keyed by call
 * name and follow a cycle: Prepare captures data early, and Track merges the stored values into
 * the outgoing call and then disposes them. GameStateInitialized adds the providers that depend on
 * game state, and only after it runs does the session-start callback report a started session.
 * Each funnel step is sent once, and the set of sent steps is kept in PlayerPrefs across runs.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using Newtonsoft.Json;

namespace Alsanor.Adv5.Services
{
	using Alsanor.Adv5.Core;
	using Alsanor.Tracking;
	using Tracking.Parameters;
	using Alsanor.Coroutines;
	using NLog;
	using Alsanor.Adv5.Tutorial;

	/// <summary>
	/// This is the core implementation of the client side tracking. It takes care of the lifetimes of trackable parameters and making sure that the parameters are attributed according to tracking rules.
	/// Sets up SBS defaul parameters.
	/// Coordinates the send/sor/eor/pgr calls to the tracking service.
	/// </summary>
	public class SBSTrackingService : ITrackingService
    {
        const string GameObjectName = "TrackingHost";
		/// <summary>
		/// Returned by OnSessionStart; it stays false until GameStateInitialized has run.
		/// </summary>
		bool sessionStarted;
		List<IParameterProvider> defaultParameterProviders;
        /// <summary>
        /// Keyed by the call names "send", "sor" and "eor" and by the TrackingId values.
        /// Dictionary.Add throws on a repeated key, so GameStateInitialized can succeed only once
        /// per Init.
        /// </summary>
        Dictionary<string, IPrepareParameterProvider> customProviders;
		readonly Log Log = NLog.Log.Logger<SBSTrackingService>();
        readonly string FunnelStepsPersistenceKey = "FUNNEL_STEPS_PERSISTENCE_KEY"; 
		/// <summary>
		/// TrackFunnel skips any step already in this list; Init replaces the list with the
		/// persisted one when one exists.
		/// </summary>
		List<FunnelTrackingStep> sentFunnelSteps = new List<FunnelTrackingStep>();

        public SBSTrackingService()
        {
        }

        [Inject]
        public InjectionFactory InjectionFactory { protected get; set; }

        [Inject]
        public TrackingSession TrackingSession { protected get; set; }

        [Inject]
        public IScheduler Scheduler { protected get; set; }

        [Inject]
        public IErrorAnalyticsService ErrorAnalyticsService { protected get; set; }

        /// <summary>
        /// Recreates both provider collections and the session flag, so each Init starts from empty
        /// lists in this service.
        /// </summary>
        public void Init()
        {
            ErrorAnalyticsService.AddBreadcrumb("init tracking");
            customProviders = new Dictionary<string, IPrepareParameterProvider>();
            defaultParameterProviders = new List<IParameterProvider>();
            sessionStarted = false;

            Tracking.Init(AppEnvironment.GetCurrent().TrackingURL, SDKHostUtil.CreateHost(GameObjectName));

            AddDefaultParameterProvider(new EnvironmentParameterProvider());

            Tracking.onSessionStart = OnSessionStart;
            Tracking.onSessionEnd = OnSessionEnd;

            // SessionEndParameterProvider measures session duration from this time.
            TrackingSession.SessionStart = Scheduler.UtcNow;

			InitSentFunnelSteps();
        }

        public void UpdateUserInfo(string userId)
        {
            Tracking.sbsUserId = userId;
        }

        /// <summary>
        /// WebGLTrackingService overrides this and registers its own default provider before
        /// calling it.
        /// </summary>
        public virtual void GameStateInitialized()
        {
            ErrorAnalyticsService.AddBreadcrumb("update tracking");
            GameStateParameterProvider gameStateProvider = InjectionFactory.Create<GameStateParameterProvider>();
            AddDefaultParameterProvider(gameStateProvider);
            customProviders.Add("send", InjectionFactory.Create<SessionEndParameterProvider>());
            customProviders.Add("sor", InjectionFactory.Create<StartOfRoundParameterProvider>());
            customProviders.Add("eor", InjectionFactory.Create<EndOfRoundParameterProvider>());
            customProviders.Add(TrackingId.Purchase, InjectionFactory.Create<PurchaseParameterProvider>());
			customProviders.Add(TrackingId.PaymentDetails, InjectionFactory.Create<PaymentDetailsParameterProvider>());
			customProviders.Add(TrackingId.PayFunnel, InjectionFactory.Create<PayFunnelParameterProvider>());
			// The session-end provider is prepared now, so its start scene is captured at game
			// start rather than when the session ends; it ignores the null data.
			Prepare("send");
            sessionStarted = true;
		}

        public void SetFacebookId(string facebookId)
        {
            Tracking.facebookUserId = facebookId;
        }

        /// <summary>
        /// Fills a new dictionary from the base parameters, then the session tracker, then every
        /// default provider, in that order.
        /// </summary>
        public Dictionary<string, object> PaymentDefaultParamters()
        {
            var defaultParameters = new Dictionary<string, object>();
            Tracking.baseParameters.AddParametersTo(defaultParameters);
            Tracking.sessionTracker.AddParametersTo(defaultParameters);

            foreach (var provider in defaultParameterProviders)
            {
                provider.AddParametersTo(defaultParameters);
            }

            return defaultParameters;
        }

        public void Prepare(string callName, Dictionary<string, object> data = null)
        {
            PrepareParameters(callName, data);
        }

        /// <summary>
        /// The custom provider for callName adds its stored values before sending and is disposed
        /// straight after, so prepared values apply to this one call only. A null data becomes an
        /// empty dictionary.
        /// </summary>
        public void Track(string callName, Dictionary<string, object> data = null)
        {            
            Log.Info(string.Format("tracking /{0}", callName));
            if (data == null)
            {
                data = new Dictionary<string, object>();
            }

            AddParametersTo(callName, data);
            Tracking.Track(callName, data);
            DisposePreparedParameters(callName);

            LogParameters(data);
        }

		/// <summary>
		/// Each step is sent at most once, across runs as well, because the list is saved after
		/// every new step; a second call with the same step returns without sending.
		/// </summary>
		public void TrackFunnel(FunnelTrackingStep step, bool optional = false)
		{
			if (sentFunnelSteps.Contains(step))
			{
				return;
			}

			var funnel = new Dictionary <string, object>();
			funnel[TrackingKeys.Funnel.StepN] = step.GetStepNumber();
            funnel[TrackingKeys.Funnel.StepD] = step.GetStepDescription();
			// The optional flag is sent as 1 or 0.
			funnel[TrackingKeys.Funnel.Op] = optional ? 1 : 0;
			funnel[TrackingKeys.Funnel.Key] = FunnelConstants.FunnelTrackingType;

			Track("funnel", funnel);
			sentFunnelSteps.Add(step);

			SaveSentFunnelSteps();
		}

		/// <summary>
		/// E1 is the level counted from one, so an item at Level 2 is sent as "3", while E3 is
		/// looked up with the raw Level.
		/// </summary>
		public void TrackLandmarkProgress(IsoItemState isoItem, String action, string videoId = null)
		{
			var trackingParams = new Dictionary<string, object>
			{
				{TrackingKeys.Landmark.UserAction, action},
				{TrackingKeys.Landmark.St1, isoItem.Id},
				{TrackingKeys.Landmark.E1, (isoItem.Level + 1).ToString()},
				{TrackingKeys.Landmark.E2, isoItem.LevelBarProgress.ToString()},
				{TrackingKeys.Landmark.E3, isoItem.Config.Landmark.Dots.GetBarsPerLevel(isoItem.Level).ToString()}
			};

			if (videoId != null)
			{
				trackingParams.Add(TrackingKeys.Landmark.VideoId, videoId);
			}

			Track(TrackingId.Landmark, trackingParams);
		}

		/// <summary>
		/// Parameters are logged only once game state is initialised, and the flag is handed back
		/// to the tracking client unchanged.
		/// </summary>
		bool OnSessionStart(Dictionary<string, object> data)
        {
            if (sessionStarted)
            {
                LogParameters(data);
            }

			return sessionStarted;
        }

		/// <summary>
		/// Session-end data gets the "send" provider's values, the same as an explicit
		/// Track("send").
		/// </summary>
		void OnSessionEnd(Dictionary<string, object> data)
        {
            AddParametersTo("send", data);
            LogParameters(data);
        }

        /// <summary>
        /// Providers are kept both here, for PaymentDefaultParamters, and in the tracking client;
        /// RemoveDefaultParameterProvider removes them from both places.
        /// </summary>
        protected void AddDefaultParameterProvider(IParameterProvider provider)
        {
            defaultParameterProviders.Add(provider);
            Tracking.AddParameterProvider(provider);
        }

        protected void RemoveDefaultParameterProvider(IParameterProvider provider)
        {
            defaultParameterProviders.Remove(provider);
            Tracking.RemoveParameterProvider(provider);
        }

        void PrepareParameters(string callName, Dictionary<string, object> data)
        {
            // Call names with no custom provider are ignored, here and in the two methods below.
            IPrepareParameterProvider provider = null;
            if (customProviders.TryGetValue(callName, out provider))
            {
                provider.Prepare(data);
            }
        }

        void AddParametersTo(string callName, Dictionary<string, object> data)
        {
            IPrepareParameterProvider provider;
            if (customProviders.TryGetValue(callName, out provider))
            {
                provider.AddParametersTo(data);
            }
        }

        void DisposePreparedParameters(string callName)
        {
            IPrepareParameterProvider provider = null;
            if (customProviders.TryGetValue(callName, out provider))
            {
                provider.Dispose();
            }
        }

        void LogParameters(Dictionary<string, object> data)
        {
            // Parameter details are written only in the CI environment.
            if (AppEnvironment.GetCurrent() == AppEnvironment.CI)
            {
                var stringBuilder = new StringBuilder();
                stringBuilder.AppendLine("tracking details");
                foreach (var param in data)
                {
                    stringBuilder.AppendLine(string.Format("{0} : {1}", param.Key, param.Value));
                }
                Log.Info(stringBuilder.ToString());
            }
        }

        void InitSentFunnelSteps()
        {
            // A missing or empty value leaves the empty list created at construction.
            var steps = PlayerPrefs.GetString(FunnelStepsPersistenceKey);
            if (!steps.IsNullOrEmpty())
            {
                sentFunnelSteps = JsonConvert.DeserializeObject<List<FunnelTrackingStep>>(steps); 
            }
        }

        void SaveSentFunnelSteps()
        {
            // The whole list is serialised on each save, and PlayerPrefs.Save writes it to disk at
            // once.
            var steps = JsonConvert.SerializeObject(sentFunnelSteps); 
            PlayerPrefs.SetString(FunnelStepsPersistenceKey, steps);
            PlayerPrefs.Save();
        }
    }
}
