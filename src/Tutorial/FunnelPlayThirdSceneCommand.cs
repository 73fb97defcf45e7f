/*
 * Runs the funnel step that leads from the island into the scene browser. The nested ContinueWith
 * calls run innermost first: show the bottom-right speech bubble, wait for a touch on the play
 * button, hide that bubble, unblock touch, then open the scene browser from the play button's
 * transform.
 */
using System.Collections;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Island;
using Alsanor.Coroutines;

namespace Alsanor.Adv5.Tutorial
{
    public class FunnelPlayThirdSceneCommand : ICommandAsync
    {
        [Inject]
        public InjectionFactory InjectionFactory { private get; set; }

        [Inject]
        public IslandUIController IslandUIController { private get; set; }

        public IEnumerator Execute()
        {
            // Read the nesting from the inside out to get the run order. The show and hide
            // commands use the same Position, so the view that was shown is the one that fades
            // out.
            return Coroutines.Coroutines
                .ContinueWith(Coroutines.Coroutines.ContinueWith(Coroutines.Coroutines.ContinueWith(Coroutines.Coroutines.ContinueWith(
                            InjectionFactory.Create<ShowFunnelSpeechBubbleCommand>
                            (
                                "tutorial.funnel_island5",
                                FunnelSpeechBubbleController.Position.BottomRight
                            ).Execute(),
                            () => InjectionFactory.Create<AwaitTouchCommand>(FunnelConstants.PlayButtonRect,
                                FunnelConstants.PlayButtonPivot, IslandUIController.SceneRoot.PlayButton.Button.animator).Execute()),
                        () => { InjectionFactory.Create<HideFunnelSpeechBubbleCommand>(
                            FunnelSpeechBubbleController.Position.BottomRight).Execute(); }),
                    () => { InjectionFactory.Create<UnblockTouchInFunnelCommand>().Execute(); }),
                    () => { InjectionFactory
                        .Create<OpenSceneBrowserFromIslandCommand>(IslandUIController.SceneRoot.PlayButton.ButtonTransform)
                        .Execute(); });
        }
    }
}
