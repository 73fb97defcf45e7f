using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using Alsanor.Adv5.Core;

namespace Alsanor.Adv5.Puzzle
{
    /// <summary>
    /// A group of pieces that move together. Each piece starts in a group of its own; a group
    /// joining another moves all its pieces over, which leaves it empty. Dragging keeps the grab
    /// offset, so the group does not jump to the finger.
    /// </summary>
    public class PuzzlePieceContainerController : IDisposable
    {
        private const float CenterDuration = 0.5f;

        private readonly List<PuzzlePieceViewController> attachedPieces = new List<PuzzlePieceViewController>();
        private Transform board;
        private Transform container;
        private Vector2 pushTarget;
        private Vector3 grabOffset;

        public IEnumerable<PuzzlePieceViewController> AttachedPieces
        {
            get { return attachedPieces; }
        }

        public void Init(Transform board)
        {
            this.board = board;
            container = new GameObject("piece_container").transform;
            container.SetParent(board, false);
            container.localPosition = Vector3.zero;
        }

        /// <summary>
        /// The first piece of a new group takes the given point as where the start of the puzzle
        /// pushes it. A piece of another group brings its whole group along, moved by the given
        /// offset so that it lines up with this group.
        /// </summary>
        public void AttachPiece(PuzzlePieceViewController piece, Vector2 offset)
        {
            PuzzlePieceContainerController previous = piece.Container;
            if (previous == null)
            {
                pushTarget = offset;
                Attach(piece, Vector2.zero);
                return;
            }

            foreach (PuzzlePieceViewController groupPiece in previous.attachedPieces.ToList())
            {
                previous.attachedPieces.Remove(groupPiece);
                Attach(groupPiece, offset);
            }
        }

        /// <summary>
        /// Moves the group from the solved layout to its start point.
        /// </summary>
        public void InitialPush(float duration)
        {
            if (attachedPieces.Count == 0)
            {
                return;
            }

            Vector3 from = attachedPieces[0].WorldPosition;
            Vector3 to = pushTarget;
            Vector3 target = container.localPosition + (board.InverseTransformPoint(to) - board.InverseTransformPoint(from));
            target.z = container.localPosition.z;
            container.DOLocalMove(target, duration).SetEase(Ease.OutQuad);
        }

        public void SetOffset(Vector3 worldPosition)
        {
            grabOffset = container.position - worldPosition;
        }

        public void SetWorldPosition(Vector3 worldPosition)
        {
            container.position = worldPosition + grabOffset;
        }

        public void SetZOrder(int sortingOrder)
        {
            foreach (PuzzlePieceViewController piece in attachedPieces)
            {
                piece.SetSortingOrder(sortingOrder);
            }
        }

        /// <summary>
        /// Moves the group so the solved photo sits in the middle of the board.
        /// </summary>
        public Tween CenterOnScreen()
        {
            PuzzlePieceViewController piece = attachedPieces[0];
            Vector3 current = board.InverseTransformPoint(piece.View.transform.position);
            Vector3 target = container.localPosition + ((Vector3) piece.FinalPosition - current);
            target.z = container.localPosition.z;
            return container.DOLocalMove(target, CenterDuration).SetEase(Ease.OutQuad);
        }

        public void Dispose()
        {
            DOTween.Kill(container);
            attachedPieces.Clear();
            container.DestroyOwner();
        }

        private void Attach(PuzzlePieceViewController piece, Vector2 offset)
        {
            Transform pieceTransform = piece.View.transform;
            pieceTransform.SetParent(container, true);
            pieceTransform.position += (Vector3) offset;
            piece.Container = this;
            attachedPieces.Add(piece);
        }
    }
}
