using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Services;
using Alsanor.Coroutines;

namespace Alsanor.Adv5.Hud
{
    /// <summary>
    /// Registers a counter controller for each resource view of the HUD and shows the counters of
    /// one HUD group at a time. A view with no groups listed belongs to every group. Display and
    /// Hide start at once; the futures they return end when the fade has finished.
    /// </summary>
    public class HudController : SceneController<HudController, HudRoot>
    {
        private const float FadeDuration = 0.3f;

        [Inject]
        public HudViewControllerService HudViewControllerService { private get; set; }

        private readonly List<IHudViewController> controllers = new List<IHudViewController>();
        private readonly List<ResourceHudView> views = new List<ResourceHudView>();
        private HudGroupType currentHudType = HudGroupType.Island;

        public override IEnumerator Init()
        {
            Register(ResourceType.Coin, InjectionFactory.Create<CurrencyHudViewController>(CurrencyType.Coins), SceneRoot.CoinsView);
            Register(ResourceType.Diamond, InjectionFactory.Create<CurrencyHudViewController>(CurrencyType.Diamonds), SceneRoot.DiamondsView);
            Register(ResourceType.Compass, InjectionFactory.Create<CurrencyHudViewController>(CurrencyType.Compasses), SceneRoot.CompassView);
            Register(ResourceType.Energy, InjectionFactory.Create<EnergyHudViewController>(), SceneRoot.EnergyView);
            Register(ResourceType.Flower, InjectionFactory.Create<FlowersHudViewController>(), SceneRoot.FlowersView);

            // Counters start hidden until a group is displayed.
            foreach (var view in views)
            {
                view.CanvasGroup.alpha = 0f;
                view.CanvasGroup.blocksRaycasts = false;
            }

            return base.Init();
        }

        public override void Dispose()
        {
            foreach (var controller in controllers)
            {
                controller.Dispose();
            }

            controllers.Clear();
            views.Clear();
            base.Dispose();
        }

        public HudGroupType CurrentHudType()
        {
            return currentHudType;
        }

        public Future<object> Display(HudGroupType hudType)
        {
            currentHudType = hudType;
            return Display();
        }

        /// <summary>
        /// Shows the counters of the current group again and hides the others.
        /// </summary>
        public Future<object> Display()
        {
            var sequence = DOTween.Sequence();
            foreach (var view in views)
            {
                bool isVisible = view.Groups.Count == 0 || view.Groups.Contains(currentHudType);
                view.CanvasGroup.blocksRaycasts = isVisible;
                sequence.Join(view.CanvasGroup.DOFade(isVisible ? 1f : 0f, FadeDuration));
            }

            return AwaitTween(sequence).StartAndCatch();
        }

        public Future<object> Hide()
        {
            var sequence = DOTween.Sequence();
            foreach (var view in views)
            {
                view.CanvasGroup.blocksRaycasts = false;
                sequence.Join(view.CanvasGroup.DOFade(0f, FadeDuration));
            }

            return AwaitTween(sequence).StartAndCatch();
        }

        private void Register(ResourceType type, IHudViewController controller, ResourceHudView view)
        {
            controller.Init();
            HudViewControllerService.RegisterController(type, controller, view,
                view.Groups.Count > 0 ? view.Groups[0] : HudGroupType.Island);
            controllers.Add(controller);
            views.Add(view);
        }

        private static IEnumerator AwaitTween(Tween tween)
        {
            yield return tween.WaitForCompletion();
        }
    }
}
