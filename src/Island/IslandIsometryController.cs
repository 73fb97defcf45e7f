/*
 * Sets up and tears down the isometric island scene. Init disables the camera, fills the grid map
 * from the stored items, prepares sprites, selection, the view factory and water, creates a view
 * for every item, then hides items under Region tiles. Touch input is wired up later, by a
 * separate call to InitTouchInteraction, so zoom and look-at calls need that first.
 * SetCameraAndInputActive switches the camera and input canvas back on.
 */
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Services;
using Alsanor.Coroutines;

namespace Alsanor.Adv5.Island
{
	public class IslandIsometryController : SceneController<IslandIsometryController, IslandIsometryRoot>, IBackButtonHandler
	{
		[Inject] public AssetBundleService AssetBundleService { private get; set; }
		[Inject] public IsoItemStateService IsoItemStateService { private get; set; }
		[Inject] public GridMap GridMap { private get; set; }
		[Inject] public IsoItemViewControllerService IsoItemViewControllerService { private get; set; }
		[Inject] public IslandSelectionProvider IslandSelectionProvider { private get; set; }
		[Inject] public IsoItemSpriteRegistry IsoItemSpriteRegistry { private get; set; }
		[Inject] public IsoItemViewFactory IsoItemViewFactory { private get; set; }
		[Inject] public IslandMovementController IslandMovementController { private get; set; }
		[Inject] public SelectionViewController SelectionViewController { private get; set; }
		[Inject] public ClientConfigService ClientConfigService { private get; set; }

		IslandTouchController islandTouchController;
		IslandZoomController islandZoomController;
		IsometryWaterController isometryWaterController;

		public override IEnumerator Init()
		{
			SceneRoot.IsoCamera.enabled = false;

			// Must come before RefreshIsoItems, which reads occupancy from the grid map.
			InitGridMap();
			InitIsoItemSpriteRegistry();
			InitSelectionViewController();
			InitIslandSelectionProvider();
			InitIsoItemViewFactory();
			InitInteractionBoundary();
			InitWater();
			CreateIsoItemViews();
			// Views exist from CreateIsoItemViews, so their active state can now be set.
			RefreshIsoItems();
			RefreshConnectables();
			StartIslandMusicDownload();

			// Drives per-frame water updates; Dispose swaps this for an empty action.
			SceneRoot.UpdateAction = OnUpdate;

			return base.Init();
		}

		void OnUpdate()
		{
			if (isometryWaterController != null)
				isometryWaterController.UpdateWater();
		}

		public override void Dispose()
		{
			RemoveListeners();

			// An empty action instead of null, so the root can keep invoking it after disposal.
			SceneRoot.UpdateAction = () => { };

			IslandMovementController.SafeDispose();
			islandZoomController.SafeDispose();
		}

		public void InitTouchInteraction()
		{
			InitTouchControllers();
			AddListeners();
		}

		public void Zoom(float zoomNormalised, float speed = 0)
		{
			islandZoomController.Zoom(zoomNormalised, speed);
		}

		public float GetNormalizedZoomValue()
		{
			return islandZoomController.GetNormalizedZoomValue();
		}

		public void LookAt(Vector2 pos)
		{
			islandZoomController.LookAt(pos);
		}

		void InitWater()
		{
			isometryWaterController = InjectionFactory.Create<IsometryWaterController>();
			isometryWaterController.Init(SceneRoot.IsometryWaterView);
		}

		/// <summary>
		/// Init registers the valid tiles first; any item lying partly outside them is silently
		/// left off the grid.
		/// </summary>
		void InitGridMap()
		{
			GridMap.Init();

			foreach (var isoItem in IsoItemStateService.IsoItems)
			{
				GridMap.Place(isoItem);
			}
		}

		void InitSelectionViewController()
		{
			SelectionViewController.Init(SceneRoot.SelectionView);
		}

		void InitIslandSelectionProvider()
		{
			IslandSelectionProvider.Init(SceneRoot.IsoCamera);
		}

		void InitTouchControllers()
		{
			islandTouchController = InjectionFactory.Create<IslandTouchController>();
			islandTouchController.Init();

			// The boundary collider's offset and size set the area the camera may move and zoom
			// within.
			var bounds = new Bounds(SceneRoot.InteractionBoundary.offset, SceneRoot.InteractionBoundary.size);
			IslandMovementController.Init(bounds, SceneRoot.IsoCamera);
			islandZoomController = new IslandZoomController(bounds, SceneRoot.IsoCamera, ClientConfigService.AssetResolution);
		}

		void AddListeners()
		{
			var inputReceiver = SceneRoot.TouchInteractionReceiver;
			inputReceiver.OnPointerClickAction += islandTouchController.OnPointerClick;
			inputReceiver.OnBeginDragAction += IslandMovementController.OnBeginDrag;
			inputReceiver.OnDragAction += IslandMovementController.OnDrag;
			inputReceiver.OnEndDragAction += IslandMovementController.OnEndDrag;
			inputReceiver.OnScrollAction += islandZoomController.OnScroll;
			inputReceiver.OnEndScrollAction += islandZoomController.OnEndScroll;
			inputReceiver.OnPinchAction += islandZoomController.OnPinch;
			inputReceiver.OnEndPinchAction += islandZoomController.OnEndPinch;
		}

		/// <summary>
		/// Each group is unsubscribed only if its controller exists, so disposing before
		/// InitTouchInteraction does not touch null handlers.
		/// </summary>
		protected override void RemoveListeners()
		{
			if (islandTouchController != null)
			{
				SceneRoot.TouchInteractionReceiver.OnPointerClickAction -= islandTouchController.OnPointerClick;
			}
			if (IslandMovementController != null)
			{
				SceneRoot.TouchInteractionReceiver.OnBeginDragAction -= IslandMovementController.OnBeginDrag;
				SceneRoot.TouchInteractionReceiver.OnDragAction -= IslandMovementController.OnDrag;
				SceneRoot.TouchInteractionReceiver.OnEndDragAction -= IslandMovementController.OnEndDrag;
			}
			if (islandZoomController != null)
			{
				SceneRoot.TouchInteractionReceiver.OnScrollAction -= islandZoomController.OnScroll;
				SceneRoot.TouchInteractionReceiver.OnEndScrollAction -= islandZoomController.OnEndScroll;
				SceneRoot.TouchInteractionReceiver.OnPinchAction -= islandZoomController.OnPinch;
				SceneRoot.TouchInteractionReceiver.OnEndPinchAction -= islandZoomController.OnEndPinch;
			}
		}

		void CreateIsoItemViews()
		{
			foreach (var isoItem in IsoItemStateService.IsoItems)
			{
				IsoItemViewFactory.Create(isoItem);
			}
		}

		/// <summary>
		/// Only each item's Origin tile is checked; an item is hidden when a Region item covers
		/// that tile.
		/// </summary>
		public void RefreshIsoItems()
		{
			var isoItems = IsoItemStateService.IsoItems.Where(o => o.Config.Category != IsoItemCategory.Region);
			foreach (var isoItem in isoItems)
			{
				var cloud = GridMap.IsoItemAt(isoItem.Origin);
				var isVisible = cloud == null || cloud.Config.Category != IsoItemCategory.Region;

				IsoItemViewControllerService.GetViewController(isoItem).SetActive(isVisible);
			}
		}

		public void RefreshConnectables()
		{
			var isoItems = IsoItemStateService.FindWithCategory(IsoItemCategory.Decoration);
			InjectionFactory.Create<UpdateConnectedNeighboursCommand>(isoItems).Execute();
		}

		void StartIslandMusicDownload()
		{
			// The clip is handed to the music player only when the load's callback fires.
			Coroutines.Coroutines.Start(
				AssetBundleService.LoadAssetAsyncIfAvailable<AudioClip>(
					AssetBundleConstants.IslandMusicBundleName,
					AssetBundleConstants.IslandMusicAssetName,
					audioClip =>
						{
							AudioService.PlayMusic(audioClip, true);
						}));
		}

		void InitIsoItemSpriteRegistry()
		{
			IsoItemSpriteRegistry.Init(SceneRoot.FallbackSprites);
		}

		void InitIsoItemViewFactory()
		{
			IsoItemViewFactory.Init(SceneRoot.IsoItemViewPrefab, SceneRoot.IsoItemContainer, SceneRoot.GroundTilesContainer);
		}

		void InitInteractionBoundary()
		{
			// Disabled so it does not take part in collisions; only its offset and size are read
			// later.
			SceneRoot.InteractionBoundary.enabled = false;
		}

		public void OnBackButton()
		{
			PopupLoader.Load<QuitPopupRoot, QuitPopupController>(LoadSceneMode.Additive, true, controller => controller.Init());
		}

		public void SetCameraAndInputActive(bool value)
		{
			SceneRoot.IsoCamera.enabled = value;
			SceneRoot.InputCanvas.gameObject.SetActive(value);
		}
	}
}
