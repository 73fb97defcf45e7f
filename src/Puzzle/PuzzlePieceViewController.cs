using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Alsanor.Adv5.Core;

namespace Alsanor.Adv5.Puzzle
{
    /// <summary>
    /// One piece on the board. It is laid out where it sits in the solved photo; StartPosition is
    /// where it is pushed to when the puzzle starts, and its neighbours are the pieces it snaps
    /// to.
    /// </summary>
    public class PuzzlePieceViewController
    {
        private readonly List<PuzzlePieceViewController> connections = new List<PuzzlePieceViewController>();

        public PuzzlePieceView View { get; private set; }

        public Vector2 StartPosition { get; private set; }

        /// <summary>
        /// Where the piece sits in the solved photo, relative to the board.
        /// </summary>
        public Vector2 FinalPosition { get; private set; }

        public Vector2 WorldPosition
        {
            get { return View.transform.position; }
        }

        public PuzzlePieceContainerController Container { get; set; }

        public IEnumerable<PuzzlePieceViewController> Connections
        {
            get { return connections; }
        }

        public void Init(PuzzlePiece piece, PuzzlePieceView view, Vector2 startPosition, int sortingOrder)
        {
            View = view;
            StartPosition = startPosition;
            FinalPosition = piece.Position;

            view.MeshFilter.mesh = piece.CreateMesh();
            view.Renderer.sortingOrder = sortingOrder;
            view.gameObject.SetActive(true);
            view.transform.localPosition = piece.Position;
        }

        public void SetupConnectedPieces(IEnumerable<PuzzlePieceViewController> pieces)
        {
            connections.Clear();
            connections.AddRange(pieces.Where(piece => piece != this));
        }

        public void SetSortingOrder(int sortingOrder)
        {
            View.Renderer.sortingOrder = sortingOrder;
        }
    }
}
