using System.Linq;
using UnityEngine;
using Alsanor.Adv5.Core;

namespace Alsanor.Adv5.Services
{
    /// <summary>
    /// Android's back button arrives as the Escape key. It goes to the controller of the topmost
    /// active scene whose controller handles it; a scene loaded later is drawn above the earlier
    /// ones, so the highest canvas sorting order is the topmost.
    /// </summary>
    public class AndroidBackButtonService : IBackButtonService
    {
        [Inject]
        public SceneLoader SceneLoader { private get; set; }

        private bool isEnabled = true;

        public bool IsLocked { get; set; }

        public void Enable(bool force = false)
        {
            if (!IsLocked || force)
            {
                isEnabled = true;
            }
        }

        public void Disable(bool force = false)
        {
            if (!IsLocked || force)
            {
                isEnabled = false;
            }
        }

        public void OnUpdate()
        {
            if (isEnabled && Input.GetKeyDown(KeyCode.Escape))
            {
                var handler = FindTopmostHandler();
                if (handler != null)
                {
                    handler.OnBackButton();
                }
            }
        }

        private IBackButtonHandler FindTopmostHandler()
        {
            return Object.FindObjectsOfType<SceneRoot>()
                .Where(root => root.gameObject.activeInHierarchy)
                .OrderByDescending(root => root.Canvas == null ? int.MinValue : root.Canvas.sortingOrder)
                .Select(root => SceneLoader.GetLoadedController(root.ControllerType) as IBackButtonHandler)
                .FirstOrDefault(handler => handler != null);
        }
    }
}
