/*
 * Builds an item's scene view. Create instantiates the prefab under the container and then builds
 * an injected controller with the registry's sprites, shadow and animation frames. It then adds a
 * collider when one exists and ground tiles for decorations and buildings, and registers the
 * controller with the controller service. Init must supply the prefab and containers before Create
 * is called.
 */
using UnityEngine;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Services;

namespace Alsanor.Adv5.Island
{
	public class IsoItemViewFactory
	{
		[Inject]
		public IsoItemSpriteRegistry IsoItemSpriteRegistry { private get; set; }

		[Inject]
		public IsoItemViewControllerService IsoItemViewControllerService { private get; set; }

		[Inject]
		public InjectionFactory InjectionFactory { private get; set; }

		private IsoItemView prefab;
		private Transform container;
		private Transform groundTileContainer;

		public void Init(IsoItemView prefab, Transform container, Transform groundTileContainer)
		{
			this.prefab = prefab;
			this.container = container;
			this.groundTileContainer = groundTileContainer;
		}

		public IsoItemViewController Create(IsoItemState isoItem)
		{
			var view = CreatePrefab();
			var controller = CreateController(isoItem, view);
			AttachCollider(isoItem, controller);
			AttachGroundTile(isoItem, controller);
			IsoItemViewControllerService.Add(isoItem, controller);
			return controller;
		}

		private IsoItemView CreatePrefab()
		{
			var view = Object.Instantiate(prefab);
			// Passing false keeps the prefab's local transform relative to the container instead
			// of its world position.
			view.transform.SetParent(container, false);
			view.transform.localScale = new Vector3(1, 1, 1);
			return view;
		}

		private IsoItemViewController CreateController(IsoItemState isoItem, IsoItemView view)
		{
			// Uses the base connectable sprite because the neighbour-based sprite can be applied
			// after the item is placed.
			var sprite = IsoItemSpriteRegistry.GetSprite(isoItem, true);
			var shadowSprite = IsoItemSpriteRegistry.GetShadowSprite(isoItem);
			var animationFrames = IsoItemSpriteRegistry.GetAnimationFrames(isoItem);
			var controller = InjectionFactory.Create<IsoItemViewController>();
			controller.Init(view, isoItem, animationFrames);
			controller.SetSprite(sprite);
			controller.SetShadowSprite(shadowSprite);
			return controller;
		}

		private void AttachCollider(IsoItemState isoItem, IsoItemViewController controller)
		{
			// The registry returns null when no config exists for the item's current level, and
			// then no collider is added.
			var collider = IsoItemSpriteRegistry.GetCollider(isoItem);
			if (collider != null)
			{
				controller.AddCollider(collider);
			}
		}

		private void AttachGroundTile(IsoItemState isoItem, IsoItemViewController controller)
		{
			// Currently only buildings and decorations can have a ground tile
			if (isoItem.Config.Category == IsoItemCategory.Decoration || isoItem.Config.Category == IsoItemCategory.Building)
			{
				var groundTileSprite = IsoItemSpriteRegistry.GetGroundTile(isoItem);
				controller.AddGroundTile(groundTileSprite, groundTileContainer);
			}
		}
	}
}
