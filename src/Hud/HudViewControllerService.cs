using System.Collections.Generic;
using Alsanor.Adv5.Core;

namespace Alsanor.Adv5.Hud
{
    /// <summary>
    /// Finds the HUD counter of each resource. A counter registers when its scene sets it up; a
    /// later registration for the same resource replaces the earlier one.
    /// </summary>
    public class HudViewControllerService
    {
        private readonly Dictionary<ResourceType, IHudViewController> controllers = new Dictionary<ResourceType, IHudViewController>();

        public void RegisterController(ResourceType type, IHudViewController controller, ResourceHudView hudView, HudGroupType groupType)
        {
            controllers[type] = controller;
            controller.OnRegistered(hudView, groupType);
        }

        /// <summary>
        /// Null while no counter of the resource is registered.
        /// </summary>
        public IHudViewController GetController(ResourceType type)
        {
            IHudViewController controller;
            return controllers.TryGetValue(type, out controller) ? controller : null;
        }

        public void UpdateAllResources(bool animate = false)
        {
            foreach (var controller in controllers.Values)
            {
                controller.UpdateResource(animate);
            }
        }

        /// <summary>
        /// Holds every counter at its value, e.g. while rewards fly to it; ContinueUpdates lets
        /// them follow the state again.
        /// </summary>
        public void PreventUpdates()
        {
            foreach (var controller in controllers.Values)
            {
                controller.PreventUpdate();
            }
        }

        public void ContinueUpdates()
        {
            foreach (var controller in controllers.Values)
            {
                controller.ContinueUpdate();
            }
        }
    }
}
