using Alsanor.Adv5.Core;
using strange.extensions.injector.api;

namespace Alsanor.Adv5.HiddenObject
{
    /// <summary>
    /// Singletons of one hidden-object scene: the round's session and scoring and the controllers
    /// its commands share. Each bound type is unbound below, so the next scene starts fresh.
    /// </summary>
    public class HiddenObjectContext : IInjectionContext
    {
        public void Bind(IInjectionBinder binder)
        {
            binder.Bind<HiddenObjectSession>().ToSingleton();
            binder.Bind<SceneScoring>().ToSingleton();
            binder.Bind<SceneChestPicker>().ToSingleton();
            binder.Bind<BonusBarViewController>().ToSingleton();
            binder.Bind<HintButtonViewController>().ToSingleton();
            binder.Bind<DrawerViewContoller>().ToSingleton();
            binder.Bind<ChestsSpriteLibraryController>().ToSingleton();
            binder.Bind<HiddenObjectSceneGestureController>().ToSingleton();
        }

        /// <summary>
        /// Must mirror Bind.
        /// </summary>
        public void Unbind(IInjectionBinder binder)
        {
            binder.Unbind<HiddenObjectSession>();
            binder.Unbind<SceneScoring>();
            binder.Unbind<SceneChestPicker>();
            binder.Unbind<BonusBarViewController>();
            binder.Unbind<HintButtonViewController>();
            binder.Unbind<DrawerViewContoller>();
            binder.Unbind<ChestsSpriteLibraryController>();
            binder.Unbind<HiddenObjectSceneGestureController>();
        }
    }
}
