/*
 * Registers the island scene's shared services, views and downloaders with the injection binder as
 * singletons, and removes them again when the context is unbound.
 */
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Landmark;
using strange.extensions.injector.api;

namespace Alsanor.Adv5.Island
{
    public class IslandContext : IInjectionContext
    {
        public void Bind(IInjectionBinder binder)
        {
            // Each type here is bound to one shared instance within this context. The
            // IslandIsoItemDownloader injected into IslandController is the one registered here.
            binder.Bind<GridMap>().ToSingleton();
            binder.Bind<IsoItemViewControllerService>().ToSingleton();
            binder.Bind<IslandSelectionProvider>().ToSingleton();
            binder.Bind<SelectedIsoItemProvider>().ToSingleton();
            binder.Bind<SelectionViewController>().ToSingleton();
            binder.Bind<IslandMovementController>().ToSingleton();
            binder.Bind<IsoItemViewFactory>().ToSingleton();
            binder.Bind<IsoItemSpriteRegistry>().ToSingleton();
            binder.Bind<SeasonalSpriteRegistry>().ToSingleton();
            binder.Bind<IslandIsoItemDownloader>().ToSingleton();
            binder.Bind<SeasonalDownloader>().ToSingleton();
            binder.Bind<LandmarkIconDownloader>().ToSingleton();
            binder.Bind<FloatingTextController>().ToSingleton();
        }

        /// <summary>
        /// Unbinds the same thirteen types that Bind registers, in the same order. A type added to
        /// Bind needs a matching Unbind here, or its binding stays behind after the context is torn
        /// down.
        /// </summary>
        public void Unbind(IInjectionBinder binder)
        {
            binder.Unbind<GridMap>();
            binder.Unbind<IsoItemViewControllerService>();
            binder.Unbind<IslandSelectionProvider>();
            binder.Unbind<SelectedIsoItemProvider>();
            binder.Unbind<SelectionViewController>();
            binder.Unbind<IslandMovementController>();
            binder.Unbind<IsoItemViewFactory>();
            binder.Unbind<IsoItemSpriteRegistry>();
            binder.Unbind<SeasonalSpriteRegistry>();
            binder.Unbind<IslandIsoItemDownloader>();
            binder.Unbind<SeasonalDownloader>();
            binder.Unbind<LandmarkIconDownloader>();
            binder.Unbind<FloatingTextController>();
        }
    }
}
