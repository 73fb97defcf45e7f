/*
 * Shows a reward screen over a blurred isometric view after a Facebook connect. When the player
 * claims, it grants an energy offer, marks the Facebook reward as claimed and brings back the
 * island UI. Init sets the localized texts and hides the island tooltips before the base init
 * runs. Display waits for the blur, then wires the claim button and fades the root in. OnClaim
 * removes the listeners before it claims, unblurs, shows the tooltips, side UI and island HUD
 * again, and fades the screen out.
 */
using System.Collections;
using DG.Tweening;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Hud;
using Alsanor.Adv5.Island;
using Alsanor.Adv5.OutOfEnergy;
using Alsanor.Adv5.Services;
using Alsanor.Coroutines;

namespace Alsanor.Adv5.FacebookConnect
{
    public class FacebookConnectRewardController : SceneController<FacebookConnectRewardController, FacebookConnectRewardRoot>
    {
        [Inject]
        public EnergyOfferConfigService EnergyOfferConfigService { private get; set; }
        
        [Inject]
        public ConstantsService ConstantsService { private get; set; }

        [Inject]
        public IGameStateService GameStateService { private get; set; }

        [Inject]
        public SocialStateService SocialStateService { private get; set; }

        [Inject]
        public HudController HudController { private get; set; }

        [Inject]
        public BlurController BlurController { private get; set; }

        [Inject]
        public IslandTooltipsController IslandTooltipsController { private get; set; }

        public override IEnumerator Init()
        {
            InitTexts();
            IslandTooltipsController.Hide();
            return base.Init();
        }

        public void Display()
        {
            // The listener is added and the root activated only inside the continuation, after the
            // isometry blur has finished.
            BlurController.BlurAndAwait(BlurCamera.Isometry, GetType()).ContinueWith(() =>
            {
                AddListeners();
                SceneRoot.gameObject.SetActive(true);
                // Alpha is reset to 0 before the fade so that each display fades in from fully
                // transparent over 0.4 seconds, whatever alpha a previous hide left behind.
                SceneRoot.RootCanvasGroup.alpha = 0;
                SceneRoot.RootCanvasGroup.DOFade(1, 0.4f);
            }).StartAndCatch();
        }

        private void Hide()
        {
            RemoveListeners();
            // The root is deactivated only in the completion callback of the 0.3 second fade, so
            // it stays visible while it fades out.
            SceneRoot.RootCanvasGroup.DOFade(0, 0.3f).OnComplete(() =>
            {
                SceneRoot.gameObject.SetActive(false);
            });
        }

        private void InitTexts()
        {
            SceneRoot.TitleText.text = LocalisationService.GetText("popup.social.thankyou");
            SceneRoot.ClaimText.text = LocalisationService.GetText("popup.highscore.claim_button");
        }

        private void AddListeners()
        {
            SceneRoot.ClaimButton.onClick.AddListener(OnClaim);
        }

        private void OnClaim()
        {
            // Listeners come off before the reward is granted, and Hide repeats the removal at the
            // end.
            RemoveListeners();
            TryClaimFacebookReward();
            BlurController.Unblur();
            // These tooltips were hidden in Init and are shown again here.
            IslandTooltipsController.Display();
            InjectionFactory.Create<ShowIslandSideUICommand>().Execute();
            HudController.Display(HudGroupType.Island);
            Hide();
        }

        private void TryClaimFacebookReward()
        {
            // The Facebook reward tier id in the energy constants selects which energy offer
            // config is claimed.
            EnergyOfferConfig energyConfig = EnergyOfferConfigService.GetConfig(ConstantsService.EnergyConstantsConfig.FacebookRewardTierId);
            // The offer claim and the claimed flag are applied in the same Save callback, and
            // ForceSaveGameState right after it persists the state at once.
            GameStateService.Save(() =>
            {
                InjectionFactory.Create<ClaimEnergyOfferCommand>(energyConfig).Execute();
                SocialStateService.FacebookStateService.SetRewardClaimed();
            });
            
            GameStateService.ForceSaveGameState();
        }
    }
}
