/*
 * Name-keyed cache of sprites loaded from seasonal asset bundles. Register loads all sprites of a
 * bundle the first time that bundle name is seen. A sprite whose name is already cached replaces
 * the earlier one, and the replacement is logged. GetSprite looks sprites up by the name
 * constants; it logs an error and returns null when a name is missing.
 */
using System;
using System.Collections.Generic;
using NLog;
using UnityEngine;
using Alsanor.Adv5.Core;
using Alsanor.Coroutines;
using Object = UnityEngine.Object;

public class SeasonalSpriteRegistry
{
    private readonly Log Log = Log.Logger<SeasonalSpriteRegistry>();

    /// <summary>
    /// Sprite names that lookups use; a bundle must contain sprites with exactly these names.
    /// </summary>
    public const string DecoEdge = "deco_edge";
    public const string SeasonalIconEmpty = "seasonal_icon_empty";
    public const string SeasonalIconFilled = "seasonal_icon_filled";
    public const string SeasonalIconShop = "seasonal_icon_shop";
    
    public const string SeasonalUIBackground = "seasonal_ui_background_sliced";
    public const string SeasonalUICenterpiece = "seasonal_ui_centerpiece";
    
    private HashSet<string> loadedAssetBundleNames = new HashSet<string>();
    private Dictionary<string, Sprite> loadedSprites = new Dictionary<string, Sprite>();


    public void Register(AssetBundle bundle)
    {
        // Bundles are tracked by name, so registering another bundle with the same name adds
        // nothing.
        if (loadedAssetBundleNames.Contains(bundle.name))
        {
            return;
        }

        var bundleSprites = bundle.LoadAllAssets<Sprite>();
        AddSprites(bundleSprites);

        loadedAssetBundleNames.Add(bundle.name);
    }

    private void AddSprites(Sprite[] sprites)
    {
        foreach (var sprite in sprites)
        {
            if (IsSpriteLoaded(sprite.name))
            {
                Log.Info("Overwrite sprite '{0}'", sprite.name);
                // For duplicate sprite names, the last registered bundle wins.
                loadedSprites[sprite.name] = sprite;
            }
            else
            {
                loadedSprites.Add(sprite.name, sprite);
            }
        }
    }

    public bool IsSpriteLoaded(string spriteName)
    {
        return loadedSprites.ContainsKey(spriteName);
    }

    public Sprite GetSprite(string spriteName)
    {
        // Stays null if the lookup fails; callers then assign a null sprite.
        Sprite sprite = null;
        if (!loadedSprites.TryGetValue(spriteName, out sprite))
        {
            Log.Error("Could not get sprite with name: " + spriteName);
        }

        return sprite;
    }
}
