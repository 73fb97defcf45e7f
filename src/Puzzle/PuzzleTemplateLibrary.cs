using System.Collections.Generic;
using UnityEngine;

namespace Alsanor.Adv5.Puzzle
{
    /// <summary>
    /// The cuts a photo's puzzle can be made with, of various piece counts.
    /// </summary>
    public class PuzzleTemplateLibrary : ScriptableObject
    {
        public List<PuzzleTemplate> Templates = new List<PuzzleTemplate>();
    }
}
