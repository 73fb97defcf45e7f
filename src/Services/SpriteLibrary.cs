/*
 * A component holding a sprite list set on its GameObject, which SpriteLibraryController searches
 * by name.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Alsanor.Adv5.Services
{
    public class SpriteLibrary : MonoBehaviour 
    {
		public List<Sprite> Sprites = new List<Sprite>();
    }
}
