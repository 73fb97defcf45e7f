using DG.Tweening;
using UnityEngine;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Services;
using Color = UnityEngine.Color;

namespace Alsanor.Adv5.Island
{
	public class IsoItemViewController
	{
		[Inject]
		public SelectionViewController SelectionViewController { private get; set; }

		[Inject]
		public GridMap GridMap { private get; set; }

		private static readonly Color shadowAlpha = new Color(1.0f, 1.0f, 1.0f, 0.55f);
		public IsoItemView View { get; private set; }
		public IsoItemState IsoItem { get; private set; }

		private Sequence selectionHighlightSequence;
		private Sequence unselectableSequence;
		private Sequence groundTileSequence;

		public void Init(IsoItemView view, IsoItemState isoItem)
		{
			Init(view, isoItem, new Sprite[0]);
		}

		public void Init(IsoItemView view, IsoItemState isoItem, Sprite[] frames)
		{
			IsoItem = isoItem;
			View = view;

			View.Item.enabled = true;
			SetAnimation(frames);

			SetPosition(Grid.GridToWorldPosition(isoItem.Origin));
			SetSortingOrder(Grid.SortingOrder(isoItem));

			UpdateName();
		}

		public void Dispose()
		{
			foreach (var tile in View.GroundTiles)
			{
				tile.DestroyOwner();
			}

			View.DestroyOwner();
		}

		public void SetSprite(Sprite sprite)
		{
			View.Item.sprite = sprite;
		}

		public void SetShadowSprite(Sprite sprite)
		{
			View.Shadow.sprite = sprite;
		}

		public void SetAnimation(Sprite[] frames)
		{
			View.Animator.Play(frames, IsoItem.Config.Animation);
		}

		public void AddCollider(Collider2D colliderObject)
		{
			var collider = Object.Instantiate(colliderObject);
			collider.transform.SetParent(View.Item.transform);
			collider.transform.localPosition = Vector3.zero;
			collider.transform.localScale = Vector3.one;
			collider.transform.eulerAngles = Vector3.zero;
		}

		public void AddGroundTile(Sprite sprite, Transform container)
		{
			var count = IsoItem.Config.Size * IsoItem.Config.Size;
		    
			for (var i = 0; i < count; i++)
			{
				SpriteRenderer newTile = new GameObject().AddComponent<SpriteRenderer>();
				newTile.sprite = sprite;
				newTile.transform.SetParent(container);
				View.GroundTiles.Add(newTile);
			}

			PositionGroundTiles();
		}

		public void SetSortingOrder(int sortingOrder)
		{
			View.Shadow.sortingOrder = 1;
			View.Shadow.color = shadowAlpha;

			View.Item.sortingOrder = sortingOrder + IsoItemSortingOrder.Default;
			View.Animator.SpriteRenderer.sortingOrder = sortingOrder + IsoItemSortingOrder.Animation;
		}

		public int GetSortingOrder()
		{
			return View.Item.sortingOrder;
		}

		public void SetPosition(Vector3 worldPosition)
		{
			View.transform.position = worldPosition;
			SelectionViewController.UpdatePosition(
				IsoItem.TempPosition,
				IsoItem.Config.Size);
		}

		public Vector3 GetViewCenterPosition()
		{
			return View.transform.position + View.Item.sprite.bounds.center;
		}

		public void Select()
		{
			if (IsoItem.Config.Category != IsoItemCategory.Region && IsoItem.Config.Category != IsoItemCategory.Landmark)
			{
				View.Shadow.gameObject.SetActive(false);
				HideGroundTiles();
				var positions = GridMap.ValidatedPositions(IsoItem.Origin, IsoItem.Config.Size, IsoItem);
				SelectionViewController.Select(IsoItem);
				SelectionViewController.SetValid(positions, GetSortingOrder());
				ItemLiftUp();
			}

			HighlightItem();
		}

		public void Deselect()
		{
			if (IsoItem.Config.Category != IsoItemCategory.Region)
			{
				View.Shadow.gameObject.SetActive(true);
				SelectionViewController.Deselect();
				DisplayGroundTiles();
				ItemSetDown();
			}

			RemoveItemHighlight();

			SetPosition(Grid.GridToWorldPosition(IsoItem.Origin));
			UpdateName();
		}

		public void ShowUnselectable()
		{
			unselectableSequence.SafeKill(true);
			unselectableSequence = DOTween.Sequence()
				.Append(View.Item.DOColor(new Color(0.9f, 0.9f, 0.9f), 0.1f))
				.Append(View.Item.DOColor(Color.white, 0.1f))
				.Insert(0f, View.Item.transform.DOPunchScale(Vector3.one * -0.03f, 0.2f, 1, 0.2f));
		}

		public void SetActive(bool active)
		{
			View.gameObject.SetActive(active);
		}

		public void ValidatePosition(IntVector position)
		{
			var positions = GridMap.ValidatedPositions(position, IsoItem.Config.Size, IsoItem);
			SelectionViewController.SetValid(positions, GetSortingOrder());
		}

		public void SetItemVisible(bool visible)
		{
			View.Item.enabled = visible;
			View.Shadow.enabled = visible;
			View.Animator.SpriteRenderer.enabled = visible;
		}

		private void HideGroundTiles()
		{
			PositionGroundTiles();
			groundTileSequence.SafeKill(true);
			groundTileSequence = DOTween.Sequence();

			foreach (var tile in View.GroundTiles)
			{
				groundTileSequence
					.Join(tile
							.DOFade(0f, 0.05f)
							.SetDelay(Random.Range(0.01f, 0.02f))
					);
			}
		}

		private void ItemLiftUp()
		{
			if (IsoItem.Config.Behaviour.canBeMoved)
			{
				View.Item.transform.DOLocalMoveY(30f, 0.3f);
				View.Animator.SpriteRenderer.transform.DOLocalMoveY(30f, 0.3f);
				SelectionViewController.LiftUp();
			}
		}

		private void ItemSetDown()
		{
			if (IsoItem.Config.Behaviour.canBeMoved)
			{
				View.Item.transform.DOLocalMoveY(0f, 0.3f);
				View.Animator.SpriteRenderer.transform.DOLocalMoveY(0f, 0.3f);
				SelectionViewController.SetDown();
			}
		}

		private void HighlightItem()
		{
			selectionHighlightSequence.SafeKill(true);
			selectionHighlightSequence = DOTween.Sequence()
				.Append(View.Item.DOColor(View.SelectionColor, 0.9f).SetEase(Ease.InOutCubic))
				.SetLoops(-1, LoopType.Yoyo);
		}

		private void RemoveItemHighlight()
		{
			selectionHighlightSequence.SafeKill(true);
			View.Item.color = Color.white;
		}

		private void DisplayGroundTiles()
		{
			groundTileSequence.SafeKill(true);

			PositionGroundTiles();
			groundTileSequence = DOTween.Sequence();
			foreach (var tile in View.GroundTiles)
			{
				groundTileSequence.Join(tile
						.DOFade(1, 0.15f)
						.SetDelay(Random.Range(0.01f, 0.05f))
				);
			}
		}

		private void PositionGroundTiles()
		{
			var size = IsoItem.Config.Size;
			var x = 0;
			var y = 0;

			foreach (var tile in View.GroundTiles)
			{
				var gridPosition = new IntVector(
					IsoItem.Origin.X + x,
					IsoItem.Origin.Y + y);
				tile.transform.position = Grid.GridToWorldPosition(gridPosition);
				
				if (++x >= size)
				{
					x = 0;
					y++;
				}
			}
		}

		private void UpdateName()
		{
			#if UNITY_EDITOR
			View.name = string.Format(
				"{0}_{1}_{2}",
				IsoItem.Name,
				IsoItem.Origin.X,
				IsoItem.Origin.Y);
			#else
			return;
			#endif
		}
	}
}
