using System.Collections.Generic;
using UnityEngine;

namespace Alsanor.Adv5.Services
{
    /// <summary>
    /// The clue pictures of the chapters loaded so far. In a chapter's clue bundle each sprite is
    /// named after the scene number and the clue, e.g. "03_clue_key".
    /// </summary>
    public class ClueImageService
    {
        private readonly Dictionary<string, Sprite> clues = new Dictionary<string, Sprite>();

        /// <summary>
        /// A clue added again replaces the earlier sprite.
        /// </summary>
        public void AddClues(Sprite[] sprites)
        {
            foreach (var sprite in sprites)
            {
                clues[sprite.name] = sprite;
            }
        }

        /// <summary>
        /// Null while the clue's chapter is not loaded.
        /// </summary>
        public Sprite GetClue(int sceneNumber, string clueName)
        {
            Sprite sprite;
            return clues.TryGetValue(string.Format("{0:00}_{1}", sceneNumber, clueName), out sprite) ? sprite : null;
        }
    }
}
