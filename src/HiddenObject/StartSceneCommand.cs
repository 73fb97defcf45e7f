/*
 * Each injected service is called in turn, so all of them must be set before Execute runs. The
 * scene read from the shared session is both tracked and logged, and the tracking session is
 * opened on it before the tracking event is sent.
 */
using System.Collections.Generic;
using NLog;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Services;
using Alsanor.Adv5.Tutorial;
using Alsanor.Coroutines;

namespace Alsanor.Adv5.HiddenObject
{
    /// <summary>
    /// The tap that starts a round: the tap-to-start screen goes, the round is tracked as started,
    /// and the clock and the bonus bar run from now on.
    /// </summary>
    public class StartSceneCommand : ICommand
    {
        private readonly Log Log = Log.Logger<StartSceneCommand>();

        [Inject] public InjectionFactory InjectionFactory { private get; set; }
        [Inject] public HiddenObjectTapToStartController HiddenObjectTapToStartController { private get; set; }
        [Inject] public HiddenObjectSession Session { private get; set; }
        [Inject] public SceneScoring SceneScoring { private get; set; }
        [Inject] public BonusBarViewController BonusBarViewController { private get; set; }
        [Inject] public TrackingSession TrackingSession { private get; set; }
        [Inject] public ITrackingService TrackingService { private get; set; }

        public void Execute()
        {
            HiddenObjectTapToStartController.Hide();

            TrackingSession.Start(Session.Scene);
            TrackingService.Track("sor", new Dictionary<string, object>
            {
                { TrackingKeys.LSource, TrackingValues.Source.SceneBrowser },
            });

            // Scoring and the bonus bar only start here, after the tap-to-start screen has been
            // hidden.
            SceneScoring.Start();
            BonusBarViewController.Start();
            Log.Info("Started scene: {0}, stars: {1}", Session.Scene.Id, Session.Scene.Stars);

            // Started and not awaited, so Execute returns at once while the tutorial command runs
            // on as its own coroutine.
            InjectionFactory.Create<TryStartPinchToZoomTutorialCommand>().Execute().StartAndCatch();
        }
    }
}
