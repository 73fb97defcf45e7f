/*
 * Maps a chest config's rarity to a sprite name and looks that sprite up in a library, which must
 * be supplied through Init before any lookup.
 */
using UnityEngine;
using Alsanor.Adv5.Services;

namespace Alsanor.Adv5.HiddenObject
{
    public class ChestsSpriteLibraryController : SpriteLibraryController
    {
        public ChestsSpriteLibraryController() : base(null)
        {
        }

        public void Init(SpriteLibrary library)
        {
            this.library = library;
        }

        public Sprite GetSprite(SceneChestConfig config)
        {
            var spriteName = GetSpriteName(config.Rarity);

            return GetSprite(spriteName);
        }

        public string GetSpriteName(Rarity rarity)
        {
            // The rarity enum value's name is lower-cased and appended to the fixed prefix.
            return "shared_ic_chest_" + $"{rarity}".ToLower();
        }
    }
}
