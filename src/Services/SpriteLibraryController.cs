/*
 * Looks up sprites by name in a SpriteLibrary and returns the first match, or null if none
 * matches.
 */
using UnityEngine;
using System.Linq;

namespace Alsanor.Adv5.Services
{
    public class SpriteLibraryController
    {
		protected SpriteLibrary library = null;

		/// <summary>
		/// Leaves library null, so GetSprite throws unless a subclass overrides it.
		/// </summary>
		public SpriteLibraryController() : this(null)
		{
		}
		
		public SpriteLibraryController(SpriteLibrary library)
		{
			this.library = library;
		}

		public virtual Sprite GetSprite(string spriteName)
		{
			return library.Sprites.FirstOrDefault(sprite => sprite.name == spriteName);
		}
	}
}
