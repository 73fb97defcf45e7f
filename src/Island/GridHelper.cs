using System;
using System.Linq;
using UnityEngine;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Services;

namespace Alsanor.Adv5.Island
{
	public static class Grid
	{
		/// <summary>
		/// Island size in tiles; also the upper bound used by SortingOrder, so tiles beyond 130 in
		/// either axis would give negative layers.
		/// </summary>
		public static IntVector Tiles = new IntVector(130, 130);
		public static Vector2 TileLength = new Vector2(85f, 106f);
		static Vector2 Angle = new Vector2(48.4f, 159.4f);
		static Vector2 WorldToGridOffset = new Vector2(6041f, -3974f);

		/// <summary>
		/// GridScale works out to TileLength itself (130*85/130 = 85, 130*106/130 = 106); the two
		/// sizes are kept separate so world and logical extents can diverge.
		/// </summary>
		static Vector2 GridWorldSize = new Vector2(Tiles.X * TileLength.x, Tiles.Y * TileLength.y);
		static Vector2 GridLogicalSize = new Vector2(Tiles.X, Tiles.Y);
		static Vector2 GridScale = new Vector2(GridWorldSize.x / GridLogicalSize.x, GridWorldSize.y / GridLogicalSize.y);

		/// <summary>
		/// Per-tile step vectors along each grid axis in world space: 85 units at 48.4 degrees and
		/// 106 units at 159.4 degrees.
		/// </summary>
		static Vector2 DirectionX = AngleToVector(Angle.x, GridScale.x);
		static Vector2 DirectionY = AngleToVector(Angle.y, GridScale.y);

		public static Vector3 GridToWorldPosition(IntVector gridPosition) { return GridToWorldPosition(new Vector2(gridPosition.X, gridPosition.Y)); }

		/// <summary>
		/// Maps grid coordinates, fractional ones included, to world space as offset + x*DirectionX
		/// + y*DirectionY.
		/// </summary>
		public static Vector3 GridToWorldPosition(Vector2 gridPosition)
		{
			var worldPosition = Vector3.zero;
			worldPosition.x = WorldToGridOffset.x + (gridPosition.x * DirectionX.x) + (gridPosition.y * DirectionY.x);
			worldPosition.y = WorldToGridOffset.y + (gridPosition.x * DirectionX.y) + (gridPosition.y * DirectionY.y);

			//we want buildings to render over the water!
			worldPosition.z = -1f;
			return worldPosition;
		}

		/// <summary>
		/// Inverse of GridToWorldPosition: the law of sines splits the offset vector into lengths
		/// along the two skewed axes, then each length is divided by the tile size.
		/// </summary>
		public static IntVector WorldToGridPosition(Vector2 worldPosition)
		{
			var gridOffsetCenter = worldPosition - WorldToGridOffset;

			var distanceX = GetSideLength(gridOffsetCenter.magnitude, Angle.x - Angle.y, VectorToAngle(gridOffsetCenter) - Angle.y) / GridScale.x;
			var distanceY = GetSideLength(gridOffsetCenter.magnitude, Angle.x - Angle.y, Angle.x - VectorToAngle(gridOffsetCenter)) / GridScale.y;

			// IntVector construction appears to drop the fraction, so negatives are pushed one
			// lower to floor them; -0.3 becomes -1.3 and lands on tile -1 rather than 0. An exact
			// negative integer such as -2 also drops one, to -3.
			if (distanceX < 0) { distanceX--; }
			if (distanceY < 0) { distanceY--; }

			return new IntVector(distanceX, distanceY);
		}

		public static IntVector ScreenToGridPosition(Vector2 screenPosition, Camera camera)
		{
			var worldPosition = camera.ScreenToWorldPoint(screenPosition);
			return WorldToGridPosition(worldPosition);
		}

		public static Vector2 GridToScreenPosition(Vector2 gridPosition, Camera camera)
		{
			var worldPosition = GridToWorldPosition(gridPosition);
			return camera.WorldToScreenPoint(worldPosition);
		}

		public static IntVector ScreenCenterToGridPosition(Camera camera)
		{
			var screenCenter = new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0);
			
			return ScreenToGridPosition(screenCenter, camera);
		}

		/// <summary>
		/// Size 1 returns the tile unchanged. For larger sizes it is the tile at the footprint's
		/// centre, so origin (10,10) with size 2 gives (11,11).
		/// </summary>
		public static IntVector CenteredGridPosition(IntVector position, int size)
		{
			if (size == 1) { return position; }

			var centeredRect = new Rect(position.X, position.Y, size, size);
			return centeredRect.center.ToIntVector();
		}

		public static Vector2 CenteredScreenPosition(IntVector position, int size, Camera camera)
		{
			var centerPos = new Vector2(position.X + size / 2f, position.Y + size / 2f);
			return GridToScreenPosition(centerPos, camera);
		}

		static Vector2 AngleToVector(float degrees, float magnitude)
		{
			float radians = Mathf.Deg2Rad * degrees;
			var vector = new Vector2(Mathf.Cos(radians), Mathf.Sin(radians));

			return vector.normalized * magnitude;
		}

		static float VectorToAngle(Vector2 vector)
		{
			var radians = Mathf.Atan2(vector.y, vector.x);
			return radians * Mathf.Rad2Deg;
		}

		/// <summary>
		/// Law of sines: the side opposite oppositeAngle, given the side resultLength opposite
		/// enclosingAngle.
		/// </summary>
		static float GetSideLength(float resultLength, float enclosingAngle, float oppositeAngle)
		{
			return resultLength * Mathf.Sin(Mathf.Deg2Rad * oppositeAngle) / Mathf.Sin(Mathf.Deg2Rad * enclosingAngle);
		}

		/// <summary>
		/// Tiles further from the far corner draw on top. Each diagonal layer spans 10 orders, and
		/// near - far breaks ties within a layer, so near - far must stay within about plus or
		/// minus 5 to keep layers from interleaving.
		/// </summary>
		public static int SortingOrder(IntVector position, int size)
		{
			var far = Tiles.Y - (position.Y + size);
			var near = Tiles.X - position.X;

			var layer = near + far;

			// offset
			var layerOffset = 10;
			return layer * layerOffset + (near - far);
		}

		public static int SortingOrder(IsoItemState isoItem)
		{
			return Grid.SortingOrder(isoItem.Origin, isoItem.Config.Size);
		}

		/// <summary>
		/// These bounds come from world y of the grid corners, not from the SortingOrder formula.
		/// </summary>
		public static int SortingOrderMax()
		{
			var worldPos = GridToWorldPosition(new IntVector(Tiles.X, Tiles.Y));
			return (int) worldPos.y;
		}

		public static int SortingOrderMin()
		{
			var worldPos = GridToWorldPosition(new IntVector(0, 0));
			return (int) worldPos.y;
		}

		/// <summary>
		/// Any alignment other than Center or BottomCenter returns Vector3.zero.
		/// </summary>
		public static Vector3 WorldPositionUsingAlignment(IntVector origin, int size, Alignment alignment)
		{
			var pos = Vector3.zero;
			var gridTileBottomLeft = (Vector2) GridToWorldPosition(origin);
			var gridTileTopRight = (Vector2) GridToWorldPosition(new IntVector(origin.X + size, origin.Y + size));

			var width = gridTileTopRight.x - gridTileBottomLeft.x;
			var height = gridTileTopRight.y - gridTileBottomLeft.y;

			var rect = new Rect(gridTileBottomLeft, new Vector2(width, height));

			switch (alignment)
			{
				case Alignment.Center:
					pos = rect.center;
					break;
				case Alignment.BottomCenter:
					pos = new Vector3(rect.center.x, rect.yMax, 0);
					break;
			}

			return pos;
		}

		/// <summary>
		/// Rect.Overlaps is strict, so items that only share an edge do not count as overlapping.
		/// </summary>
		public static bool IsOverlapping(IntVector position, int size, IntVector otherPosition, int otherSize)
		{
			var rect = new Rect(position.X, position.Y, size,  size);
			var otherRect = new Rect(otherPosition.X, otherPosition.Y, otherSize, otherSize);

			return rect.Overlaps(otherRect);
		}
	}

	/// <summary>
	/// Sparse two-level map of tile x, then y, to the item there. A position can exist with a null
	/// item, which marks a valid but empty tile.
	/// </summary>
	public class GridMapLookup
	{
		readonly System.Collections.Generic.Dictionary<int, System.Collections.Generic.Dictionary<int, IsoItemState>> grid;

		public GridMapLookup()
		{
			grid = new System.Collections.Generic.Dictionary<int, System.Collections.Generic.Dictionary<int, IsoItemState>>();
		}

		/// <summary>
		/// Reading an unknown position returns null, the same as an empty one.
		/// </summary>
		public IsoItemState this[int x, int y]
		{
			get
			{
				System.Collections.Generic.Dictionary<int, IsoItemState> dic;
				IsoItemState state;
				if (grid.TryGetValue(x, out dic))
				{
					if (dic.TryGetValue(y, out state))
					{
						return state;
					}
				}

				return null;
			}
			// Writing needs the position to exist already. An unknown x throws
			// KeyNotFoundException from the dictionary, and an unknown y throws the custom
			// exception.
			set
			{
				if(grid[x].ContainsKey(y))
				{
					grid[x][y] = value;
				}
				else
				{
					throw new Exception(string.Format("Position [{0}/{1}] not initialized", x, y));
				}
			}
		}

		public void AddPosition(int x, int y)
		{
			Insert(x, y, null);
		}

		public void Insert(int x, int y, IsoItemState state)
		{
			if(!grid.ContainsKey(x))
			{
				grid[x] = new System.Collections.Generic.Dictionary<int, IsoItemState>();
			}

			grid[x][y] = state;
		}

		public bool ContainsPosition(int x, int y)
		{
			if (!grid.ContainsKey(x))
			{
				return false;
			}

			return grid[x].ContainsKey(y);
		}
	}

	/// <summary>
	/// Keeps items and cloud regions on separate layers so a cloud can cover a building without
	/// replacing it in the item layer.
	/// </summary>
	public class GridMap
	{
		private readonly GridMapLookup isoItemGrid;
		private readonly GridMapLookup isoCloudGrid;

		[Inject]
		public RegionConfigService RegionConfigService { private get; set; }

		public GridMap()
		{
			isoItemGrid = new GridMapLookup();
			isoCloudGrid = new GridMapLookup();
		}

		/// <summary>
		/// Only tiles covered by region configs become in-bounds, so Init must run before any
		/// Place, or every placement is rejected.
		/// </summary>
		public void Init()
		{
			foreach (var configItem in RegionConfigService.Configs)
			{
				IntVector origin = configItem.Origin;
				for (int j = 0; j < configItem.Size; j++)
				{
					for (int i = 0; i < configItem.Size; i++)
					{
						isoItemGrid.AddPosition(origin.X + i, origin.Y + j);
					}
				}
			}
		}

		/// <summary>
		/// The cloud layer wins, so a covered tile reports the region and not the building under
		/// it.
		/// </summary>
		public IsoItemState IsoItemAt(IntVector position)
		{
			IsoItemState isoItem = null;
			isoItem = isoCloudGrid[position.X, position.Y];

			if (isoItem == null)
			{
				isoItem = isoItemGrid[position.X, position.Y];
			}

			return isoItem;
		}

		public bool HasConnectedNeighbourAt(IsoItemState isoItem, IntVector position, IsoItemState selected = null)
		{
			var neighbour = IsoItemAt(position);
			return HasSameNeighbor(neighbour, isoItem, selected) || ConnectsToOtherItem(neighbour, isoItem);
		}

		public System.Collections.Generic.List<IsoItemState> GetNeighbours(IsoItemState isoItem, IntVector position)
		{
			return SearchIsoItemSides(isoItem, position, (x, y) =>
			{
				var targetPos = new IntVector(x, y);
				return IsoItemAt(targetPos);
			}).ToList();
		}

		/// <summary>
		/// All-or-nothing: if any tile is out of bounds nothing is written. No occupancy check is
		/// made, so an overlap overwrites earlier items; call CanPlace first.
		/// </summary>
		public void Place(IsoItemState isoItem)
		{
			var canBePlaced = true;
			Iterate(isoItem, (x, y) =>
			{
				if (!IsInBounds(x, y)) { canBePlaced = false; }
			});

			if (!canBePlaced) { return; }

			Iterate(isoItem, (x, y) =>
			{
				// Clouds use Insert, which needs no initialised position. Items use the indexer,
				// which throws for unknown tiles, but the bounds pass above has already ruled
				// those out.
				if (isoItem.Config.Category == IsoItemCategory.Region)
				{
					isoCloudGrid.Insert(x, y, isoItem);
				}
				else
				{
					isoItemGrid[x, y] = isoItem;
				}
			});
		}

		/// <summary>
		/// A tile is only cleared if it still holds this item, so removing a stale item cannot
		/// erase whatever took its place.
		/// </summary>
		public void Remove(IsoItemState isoItem)
		{
			Iterate(isoItem, (x, y) =>
			{
				if (IsInBounds(x, y))
				{
					if (isoItem.Config.Category != IsoItemCategory.Region)
					{
						if (isoItemGrid[x, y] == isoItem)
						{
							isoItemGrid[x, y] = null;
						}
					}
					else
					{
						if (isoCloudGrid[x, y] == isoItem)
						{
							isoCloudGrid[x, y] = null;
						}
					}
				}
			});
		}

		public void MoveTo(IsoItemState isoItem, IntVector position)
		{
			MoveTo(isoItem, position.X, position.Y);
		}

		/// <summary>
		/// Remove runs before the origin changes so it clears the old footprint. If the new spot is
		/// out of bounds, the item ends up in no grid tile while keeping the new Origin.
		/// </summary>
		public void MoveTo(IsoItemState isoItem, int x, int y)
		{
			Remove(isoItem);

			isoItem.Origin = new IntVector(x, y);
			Place(isoItem);
		}

		public bool IsEmptyAt(int x, int y)
		{
			return isoItemGrid[x, y] == null && isoCloudGrid[x, y] == null;
		}

		public bool CanPlace(IntVector position, int size, IsoItemState itemToIgnore = null)
		{
			return CheckArea(position, size, itemToIgnore, (x, y) =>
			{
				return IsInBounds(x, y) && IsEmptyAt(x, y);
			});
		}

		/// <summary>
		/// j steps x and i steps y here, the reverse of CheckArea. For a square area the set of
		/// results is the same, but the order of the list is transposed.
		/// </summary>
		public System.Collections.Generic.List<bool> ValidatedPositions(IntVector position, int size, IsoItemState itemToIgnore = null)
		{
			var ret = new System.Collections.Generic.List<bool>();
			for (int j = 0; j < size; j++)
			{
				for (int i = 0; i < size; i++)
				{
					var x = position.X + j;
					var y = position.Y + i;


					// Only the item layer is checked against itemToIgnore, so a cloud region
					// cannot be ignored this way.
					if (itemToIgnore != null && isoItemGrid[x, y] == itemToIgnore)
					{
						ret.Add(true);
					}
					else
					{
						bool isValid = IsInBounds(x, y) && IsEmptyAt(x, y);
						ret.Add(isValid);
					}
				}
			}

			return ret;
		}
		/// <summary>
		/// Tiles off the island count as covered. Linked regions are checked as extra positions,
		/// though they are re-added once per side index.
		/// </summary>
		public bool IsRegionSurrounded(IsoItemState isoItem)
		{
			return AllIsoItemSides(isoItem, (x, y) =>
			{
				return !IsInBounds(x, y) || isoCloudGrid[x, y] != null;
			});
		}

		public System.Collections.Generic.HashSet<IsoItemState> FindAdjacentSubregions(IsoItemState isoItem)
		{
			return SearchIsoItemSides(isoItem, isoItem.Origin, (x, y) =>
			{
				var state = isoCloudGrid[x, y];
				if (state != null && RegionConfigService.ConfigAt(state.Origin).IsSubregion())
				{
					return state;
				}

				return null;
			});
		}

		/// <summary>
		/// Looks at the ring of tiles just outside the square footprint, corners excluded. The
		/// HashSet drops an item that touches several sides.
		/// </summary>
		private System.Collections.Generic.HashSet<IsoItemState> SearchIsoItemSides(
			IsoItemState isoItem,
			IntVector position,
			Func<int, int, IsoItemState> searchSidesFunc)
		{
			var ret = new System.Collections.Generic.HashSet<IsoItemState>();
			for (int i = 0; i < isoItem.Config.Size; i++)
			{
				var sidePositions = new[] {
					new IntVector(position.X + i, position.Y - 1),
					new IntVector(position.X + i, position.Y + isoItem.Config.Size),
					new IntVector(position.X - 1, position.Y + i),
					new IntVector(position.X + isoItem.Config.Size, position.Y + i)
				};
				for (int iSide = 0; iSide < sidePositions.Length; iSide++)
				{
					var state = searchSidesFunc(sidePositions[iSide].X, sidePositions[iSide].Y);
					if (state != null) { ret.Add(state); }
				}
			}

			return ret;
		}

		bool AllIsoItemSides(IsoItemState isoItem, Func<int, int, bool> checkSidesFunc)
		{
			for (int i = 0; i < isoItem.Config.Size; i++)
			{
				var sidePositions = new System.Collections.Generic.List<IntVector>
				{
					new IntVector(isoItem.Origin.X + i, isoItem.Origin.Y - 1),
					new IntVector(isoItem.Origin.X + i, isoItem.Origin.Y + isoItem.Config.Size),
					new IntVector(isoItem.Origin.X - 1, isoItem.Origin.Y + i),
					new IntVector(isoItem.Origin.X + isoItem.Config.Size, isoItem.Origin.Y + i)
				};

				if (isoItem.Config.Category == IsoItemCategory.Region)
				{
					sidePositions.AddRange(RegionConfigService.ConfigAt(isoItem.Origin).LinkedRegions);
				}

				for (int iSide = 0; iSide < sidePositions.Count; iSide++)
				{
					if (!checkSidesFunc(sidePositions[iSide].X, sidePositions[iSide].Y))
					{
						return false;
					}
				}
			}

			return true;
		}

		bool IsInBounds(int x, int y)
		{
			return isoItemGrid.ContainsPosition(x, y);
		}

		/// <summary>
		/// Out-of-bounds always fails, even for the ignored item. A tile held by itemToIgnore
		/// passes without calling checkTileFunc.
		/// </summary>
		bool CheckArea(IntVector position, int itemSize, IsoItemState itemToIgnore, Func<int, int, bool> checkTileFunc)
		{
			for (int j = 0; j < itemSize; j++)
			{
				for (int i = 0; i < itemSize; i++)
				{
					var x = position.X + i;
					var y = position.Y + j;

					if (!IsInBounds(x, y))
					{
						return false;
					}

					if (itemToIgnore != null && isoItemGrid[x, y] == itemToIgnore)
					{
						continue;
					}

					if (!checkTileFunc(x, y))
					{
						return false;
					}
				}
			}

			return true;
		}

		void Iterate(IsoItemState isoItem, Action<int, int> action)
		{
			for (int ix = isoItem.Origin.X; ix <= isoItem.Origin.X + isoItem.Config.Size - 1; ix++)
			{
				for (int iy = isoItem.Origin.Y; iy <= isoItem.Origin.Y + isoItem.Config.Size - 1; iy++)
				{
					action(ix, iy);
				}
			}
		}

		bool HasSameNeighbor(IsoItemState neighbour, IsoItemState isoItem, IsoItemState selected)
		{
			// No match is reported if either side is the current selection, which lets a dragged
			// item break links with its own kind.
			return neighbour != null && neighbour.Id == isoItem.Id && isoItem != selected && neighbour != selected;
		}

		bool ConnectsToOtherItem(IsoItemState neighbour, IsoItemState isoItem)
		{
			if (neighbour == null) { return false; }

			var connection = neighbour.Config.Connections;
			if (connection != null && connection.Ids.Contains(isoItem.Id))
			{
				// The offset is measured from the neighbour to this item and must be one of the
				// neighbour's allowed connection directions.
				var direction = isoItem.Origin - neighbour.Origin;
				return connection.Indices.Contains(direction);
			}

			return false;
		}
	}
}
