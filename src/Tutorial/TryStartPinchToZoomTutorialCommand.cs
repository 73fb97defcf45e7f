/*
 * Shows the pinch-to-zoom gesture hint in one hidden object scene. Execute checks the scene id, a
 * minimum clue count and the seen flag. StartTutorial loads the gesture scene, keeps its
 * controller, initialises it with the scene camera and a sorting order above the UI canvas, and
 * shows the hint. Once StartTutorial completes, the seen flag is set through a game state save.
 */
using System.Collections;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.HiddenObject;
using Alsanor.Adv5.Services;
using Alsanor.Coroutines;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Alsanor.Adv5.Tutorial
{
    using Coroutines = Alsanor.Coroutines.Coroutines;

    public class TryStartPinchToZoomTutorialCommand : ICommandAsync
    {
        /// <summary>
        /// Set by the load step, so later chain steps and the input wait can reach the loaded
        /// controller.
        /// </summary>
        private FunnelSceneGesturesController gestureController;


        [Inject]
        public SceneLoader SceneLoader { private get; set; }

        [Inject]
        public HiddenObjectSceneController HiddenObjectSceneController { private get; set; }

        [Inject]
        public HiddenObjectUIController HiddenObjectUIController { private get; set; }

        [Inject]
        public HiddenObjectSession HiddenObjectSession { private get; set; }
        
        [Inject]
        public TutorialStateService TutorialStateService { private get; set; }
        
        [Inject]
        public IGameStateService GameStateService { private get; set; }
        
        public IEnumerator Execute()
        {
            // For example, in scene 001-04 with at least one clue and the flag unset, the tutorial
            // starts. Any other case returns an empty coroutine.
            if (HiddenObjectSession.Scene.Id == HiddenObjectTutorialConstants.PinchToZoomTutorialScene
                && HiddenObjectSession.Scene.Clues >= HiddenObjectTutorialConstants.MinumCluesRequired
                && !TutorialStateService.HasSeenPinchToZoomTutorial())
            {
                return Coroutines.OnComplete(StartTutorial(),  () => GameStateService.Save(TutorialStateService.SetHasSeenPinchToZoomTutorial));    
            }
            return Coroutines.Empty();
        }

        private IEnumerator StartTutorial()
        {
            return SceneLoader.Load<FunnelSceneGesturesController>(typeof(FunnelSceneGesturesRoot), LoadSceneMode.Additive, true)
                .ContinueWith<FunnelSceneGesturesController, FunnelSceneGesturesController>(controller =>
                {
                    return gestureController = controller;
                })
                .ContinueWith(() => gestureController.Init(HiddenObjectSceneController.SceneRoot.Camera, HiddenObjectUIController.SceneRoot.Canvas.sortingOrder + 1))
                .ContinueWith(() => gestureController.ShowPinchToZoom(Vector2.one, true))
                .ContinueWith(() => WaitAndHide());
        }

        private void WaitAndHide()
        {
            // This runs as its own coroutine, so the chain from StartTutorial, and the save after
            // it, do not wait for the player's input.
            Coroutines.Start(WaitForInput()
                .ContinueWith(() => gestureController.HideAll(true)));
        }

        private IEnumerator WaitForInput()
        {
            while (!IsInteracting())
            {
                yield return null;
            }
        }

        private bool IsInteracting()
        {
            // Any touch counts as interaction. With a mouse present, so does a held left button or
            // a nonzero scroll wheel.
            return (Input.touchCount > 0) || (Input.mousePresent && (Input.GetMouseButton(0) || Input.GetAxis("Mouse ScrollWheel") != 0f));
        }
    }
}
