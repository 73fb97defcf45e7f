/*
 * Reuses a UICamera object if the scene has one. Otherwise it instantiates the camera prefab,
 * names it and sizes it, then hands the camera to UICameraService.
 */
using UnityEngine;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.FacebookConnect;
using Alsanor.Adv5.Services;
using Alsanor.Coroutines;


namespace Alsanor.Adv5.Start
{
	public class InitUICameraCommand : ICommand
	{
		private const string GameObjectName = "UICamera";
		private const float HalfScreenWidth = 1024f;
		private readonly Camera cameraPrefab;

		public InitUICameraCommand(Camera cameraPrefab)
		{
			this.cameraPrefab = cameraPrefab;
		}

		[Inject]
		public IErrorAnalyticsService ErrorAnalyticsService { private get; set; }

		[Inject]
		public UICameraService UICameraService { private get; set; }
		

		public void Execute()
		{
			ErrorAnalyticsService.AddBreadcrumb("init UI Camera");

			Camera camera;
			var cameraGo = GameObject.Find(GameObjectName);
			// A camera that already exists keeps its current orthographic size; only a newly
			// created one is resized.
			if (cameraGo != null)
			{
				camera = cameraGo.GetComponent<Camera>();
			}
			else
			{
				camera = Object.Instantiate(cameraPrefab);
				camera.name = GameObjectName;
				// orthographicSize is half the view height in world units, so dividing by the
				// aspect ratio fixes the visible width at 2048. At 16:9 (aspect 1.778) the size is
				// 576, giving a view 2048 wide and 1152 high.
				camera.orthographicSize = HalfScreenWidth / camera.aspect;
			}
			UICameraService.Init(camera);
		}
	}
}
