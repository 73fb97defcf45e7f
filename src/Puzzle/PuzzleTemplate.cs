/*
 * Keeps a serialized list of puzzle pieces, exposes it and its count, and finds a piece by its Id
 * with a linear search.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Alsanor.Adv5.Puzzle
{
    /// <summary>
    /// One way of cutting a photo into pieces.
    /// </summary>
    [Serializable]
    public class PuzzleTemplate
    {
        [SerializeField]
        private List<PuzzlePiece> pieces = new List<PuzzlePiece>();

        public IEnumerable<PuzzlePiece> Pieces
        {
            get { return pieces; }
        }

        public int PieceCount
        {
            get { return pieces.Count; }
        }

        public PuzzlePiece GetPuzzlePiece(int id)
        {
            // First throws when no piece has the id; if ids repeat, the earliest piece in the list
            // wins.
            return pieces.First(piece => piece.Id == id);
        }
    }
}
