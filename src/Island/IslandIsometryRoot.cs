/*
 * Inspector-assigned references for the island scene, read by IslandIsometryController during Init
 * and when wiring touch input.
 */
using System.Collections.Generic;
using UnityEngine;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Services;

namespace Alsanor.Adv5.Island
{
	public class IslandIsometryRoot : SceneRoot<IslandIsometryRoot, IslandIsometryController>
	{
		[Header("default")]
		public List<Sprite> FallbackSprites;
		public SelectionView SelectionView;

		public TouchInteractionReceiver TouchInteractionReceiver;
		/// <summary>
		/// Its offset and size become the camera movement bounds.
		/// </summary>
		public BoxCollider2D InteractionBoundary;
		public Canvas InputCanvas;
		public Camera IsoCamera;

		[Header("iso item factory")]
		public IsoItemView IsoItemViewPrefab;
		public Transform IsoItemContainer;
		public Transform GroundTilesContainer;

		[Header("debug")]
		public LineRenderer DebugGridLineRendererPrefab;
		public Transform DebugGridContainer;

		public IsometryWaterView IsometryWaterView;
	}
}
