using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Services;

namespace Alsanor.Adv5.Island
{
    /// <summary>
    /// Draws the tile grid and arrows of the selected item. Tiles are listed x-major, as
    /// GridMap.ValidatedPositions lists them: index j * size + i is the tile at (x + j, y + i).
    /// </summary>
    public class SelectionViewController : IDisposable
    {
        private const float LiftHeight = 30f;
        private const float LiftDuration = 0.3f;

        private readonly List<SpriteRenderer> tiles = new List<SpriteRenderer>();
        private SelectionView view;
        private IsoItemState isoItem;
        private bool gridAndArrowsVisible = true;
        private bool isLifted;
        private Vector3 center;

        public void Init(SelectionView view)
        {
            this.view = view;
            view.TilePrefab.gameObject.SetActive(false);
            view.gameObject.SetActive(false);
        }

        public void Dispose()
        {
            ClearTiles();
        }

        public void Select(IsoItemState isoItem)
        {
            this.isoItem = isoItem;
            ClearTiles();

            int count = isoItem.Config.Size * isoItem.Config.Size;
            for (int i = 0; i < count; i++)
            {
                SpriteRenderer tile = UnityEngine.Object.Instantiate(view.TilePrefab, view.TileContainer, false);
                tile.gameObject.SetActive(true);
                tiles.Add(tile);
            }

            view.Arrows.gameObject.SetActive(gridAndArrowsVisible && isoItem.Config.Behaviour.canBeMoved);
            view.TileContainer.gameObject.SetActive(gridAndArrowsVisible);
            view.gameObject.SetActive(true);
            UpdatePosition(isoItem.TempPosition, isoItem.Config.Size);
        }

        public void Deselect()
        {
            isoItem = null;
            isLifted = false;
            ClearTiles();
            view.gameObject.SetActive(false);
        }

        /// <summary>
        /// Colours each tile and draws valid tiles behind the item and invalid ones in front of it.
        /// </summary>
        public void SetValid(List<bool> positions, int sortingOrder)
        {
            for (int i = 0; i < tiles.Count && i < positions.Count; i++)
            {
                tiles[i].color = positions[i] ? view.ValidColor : view.InvalidColor;
                tiles[i].sortingOrder = sortingOrder +
                    (positions[i] ? IsoItemSortingOrder.SelectionValidOffset : IsoItemSortingOrder.SelectionInvalidOffset);
            }
        }

        public void UpdatePosition(IntVector position, int size)
        {
            if (isoItem == null)
            {
                return;
            }

            for (int i = 0; i < tiles.Count; i++)
            {
                var tilePosition = new IntVector(position.X + i / size, position.Y + i % size);
                tiles[i].transform.position = Grid.GridToWorldPosition(tilePosition);
            }

            center = Grid.WorldPositionUsingAlignment(position, size, Alignment.Center);
            view.Arrows.position = center + Vector3.up * (isLifted ? LiftHeight : 0f);
        }

        /// <summary>
        /// Raises the arrows with the item when it is picked up.
        /// </summary>
        public void LiftUp()
        {
            isLifted = true;
            view.Arrows.DOMoveY(center.y + LiftHeight, LiftDuration);
        }

        public void SetDown()
        {
            isLifted = false;
            view.Arrows.DOMoveY(center.y, LiftDuration);
        }

        /// <summary>
        /// Lets the funnel hide the grid and arrows of the selection.
        /// </summary>
        public void SetGridAndArrowsVisible(bool visible)
        {
            gridAndArrowsVisible = visible;
            view.TileContainer.gameObject.SetActive(visible);
            view.Arrows.gameObject.SetActive(visible && isoItem != null && isoItem.Config.Behaviour.canBeMoved);
        }

        private void ClearTiles()
        {
            foreach (SpriteRenderer tile in tiles)
            {
                tile.DestroyOwner();
            }

            tiles.Clear();
        }
    }
}
