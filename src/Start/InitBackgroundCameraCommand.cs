/*
 * Creates the background camera from the prefab given to the constructor, unless a GameObject
 * named "BackgroundCamera" already exists, so repeated runs do not add a second camera.
 */
using Alsanor.Adv5.Services;

namespace Alsanor.Adv5.Start
{
    using Alsanor.Adv5.Core;
    using UnityEngine;

    public class InitBackgroundCameraCommand : ICommand
    {
        const string GameObjectName = "BackgroundCamera";
        readonly Camera cameraPrefab;

        public InitBackgroundCameraCommand(Camera cameraPrefab)
        {
            this.cameraPrefab = cameraPrefab;
        }

        [Inject]
        public IErrorAnalyticsService ErrorAnalyticsService { private get; set; }

        public void Execute()
        {
            ErrorAnalyticsService.AddBreadcrumb("init Background Camera");
            var existingCameraObject = GameObject.Find(GameObjectName);
            if (existingCameraObject == null)
            {
                var cam = Object.Instantiate(cameraPrefab);
                // Instantiate names the copy with a "(Clone)" suffix; renaming it lets later
                // GameObject.Find calls detect it.
                cam.name = GameObjectName;
            }
        }
    }
}
