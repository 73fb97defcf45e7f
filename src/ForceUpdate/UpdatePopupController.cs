/*
 * Shows an update prompt, mandatory or optional, with localised texts, the user id, an animated
 * character over a blurred backdrop, and a confirm button that opens the update URL. Init must
 * call InitCharacter before it starts its background chain, because that chain awaits the future
 * InitCharacter creates; once the character has loaded, the chain blurs the backdrop and hides the
 * loading screen. Callers wait on Await, which only OnClose finishes, and OnClose is wired only
 * for optional updates, so after a mandatory prompt Await does not return.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Loading;
using Alsanor.Adv5.Shared;
using Alsanor.Coroutines;
using Alsanor.Services.SBS;

namespace Alsanor.Adv5.ForceUpdate
{
    public class UpdatePopupController : SceneController<UpdatePopupController, UpdatePopupRoot>
    {
        [Inject] public LoadingController LoadingController { private get; set; }
        
        private Future<bool> characterLoadingFuture;
        private UICharacterController uiCharacterController;
        /// <summary>
        /// A fresh instance is made on each Init.
        /// </summary>
        private WaitForCompletion isCompleted;

        public IEnumerator Init(bool isMandatory)
        {
            ErrorAnalyticsService.AddBreadcrumb("force update");
            isCompleted = new WaitForCompletion();
            InitTexts(isMandatory);
            InitRenderSetup();
            InitCharacter();
            InitButtons(isMandatory);
            AddListeners(isMandatory);
            // Started alongside the returned enumerator rather than inside it, so base.Init does
            // not wait for the character to load.
            CoroutinesExtension.StartAndCatch(characterLoadingFuture.Await()
                .ContinueWith(Blur)
                .ContinueWith(() => LoadingController.Hide()));

            return base.Init();
        }

        public IEnumerator Await()
        {
            return isCompleted.Await();
        }

        public override void Dispose()
        {
            uiCharacterController.SafeDispose();
            SceneRoot.Blur.SafeDispose();
            base.Dispose();
        }

        private void InitTexts(bool isMandatory)
        {
            SceneRoot.Title.text = LocalisationService.GetText(isMandatory ? "alert.required_version.title" : "alert.new_version.title");
            SceneRoot.Description.text = LocalisationService.GetText(isMandatory ? "alert.required_version.desc" : "alert.new_version.desc");
            SceneRoot.ConfirmText.text = LocalisationService.GetText(isMandatory ? "alert.required_version.download_button" : "alert.new_version.download_button");
            var sbsUserId = Authentication.GetUserContext().user_id;
            // insert "-" every 4 character
            sbsUserId = System.Text.RegularExpressions.Regex.Replace(sbsUserId, ".{4}(?!$)", "$0-");
            SceneRoot.SbsUserIdText.text = $"user id: {sbsUserId}";
        }

        private void AddListeners(bool isMandatory)
        {
            SceneRoot.ConfirmButton.onClick.AddListener(OnConfirm);
            if (!isMandatory)
            {
                SceneRoot.CloseButton.onClick.AddListener(OnClose);
                SceneRoot.Background.onClick.AddListener(_ => OnClose());
            }
        }

        private void OnConfirm()
        {
            Application.OpenURL(AppEnvironment.GetCurrent().UpdateUrl);
        }

        private void OnClose()
        {
            // Completes the wait so the Await caller resumes; the character and blur are released
            // here too, and Dispose later repeats those two SafeDispose calls.
            uiCharacterController.SafeDispose();
            SceneRoot.Blur.SafeDispose();
            isCompleted.Complete();
            SceneRoot.gameObject.SetActive(false);
        }

        private void InitRenderSetup()
        {
            SceneRoot.gameObject.SetActive(true);

            // Scaling by the viewport height keeps the character at the canvas camera's
            // world-to-pixel scale inside its smaller viewport; for example, a canvas size of 5
            // and a rect height of 0.5 give 2.5.
            SceneRoot.CharacterCamera.orthographicSize =
                SceneRoot.Canvas.worldCamera.orthographicSize * SceneRoot.CharacterCamera.rect.height;
            // Lower depth renders first, so the helper cameras draw blur, then background, then
            // character, all before the canvas camera.
            SceneRoot.CharacterCamera.depth = SceneRoot.Canvas.worldCamera.depth - 1;

            SceneRoot.BackgroundCamera.orthographicSize = SceneRoot.Canvas.worldCamera.orthographicSize;
            SceneRoot.BackgroundCamera.depth = SceneRoot.Canvas.worldCamera.depth - 2;

            SceneRoot.BlurCamera.orthographicSize = SceneRoot.Canvas.worldCamera.orthographicSize;
            SceneRoot.BlurCamera.depth = SceneRoot.Canvas.worldCamera.depth - 3;

            // Sorting orders follow the same order beneath the main canvas: blur, then background,
            // then particles.
            SceneRoot.BlurCanvas.sortingOrder = SceneRoot.Canvas.sortingOrder - 3;
            SceneRoot.BackgroundCanvas.sortingOrder = SceneRoot.Canvas.sortingOrder - 2;
            SceneRoot.ParticleRenderer.sortingOrder = SceneRoot.Canvas.sortingOrder - 1;
        }

        private IEnumerator Blur()
        {
            // wait for the next rendered frame so RenderTextures are properly set
            // if not we get black images on the background for update popup
            yield return new WaitForEndOfFrame();
            
            SceneRoot.Blur.Init(SceneRoot.BlurSettings);
            SceneRoot.Blur.Blur();
        }
        
        private void InitCharacter()
        {
            uiCharacterController = InjectionFactory.Create<UICharacterController>();
            characterLoadingFuture = uiCharacterController.Init(SceneRoot.CharacterContainer, "june", "flirty", 1, 75f,  LayerConstants.UI, 0);
            uiCharacterController.TransitionIn();
        }
        
        private void InitButtons(bool isMandatory)
        {
            SceneRoot.CloseButton.gameObject.SetActive(!isMandatory);
        }
    }
}
