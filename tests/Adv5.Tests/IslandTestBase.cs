using System;
using System.Collections.Generic;
using System.Linq;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Hud;
using Alsanor.Adv5.Island;
using Alsanor.Adv5.Services;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Assert = Xunit.Assert;
using Object = UnityEngine.Object;

namespace Adv5.Tests
{
    /// <summary>
    /// Island tests: the blank island scenes get the content the game's code needs of them.
    /// </summary>
    public abstract class IslandTestBase : IDisposable
    {
        private readonly Action<Scene, LoadSceneMode> fillScenes;

        /// <summary>
        /// The blank scenes get the content the game's code needs of them: the photobook button in
        /// a container of its own, the construction scaffolding prefabs, the shop list's viewport,
        /// content and card sizes.
        /// </summary>
        protected IslandTestBase()
        {
            fillScenes = (scene, mode) =>
            {
                foreach (var root in scene.GetRootGameObjects())
                {
                    var ui = scene.name == "IslandUI" ? root.GetComponent<IslandUIRoot>() : null;
                    if (ui != null)
                    {
                        var container = new GameObject("JournalContainer").AddComponent<RectTransform>();
                        container.SetParent(root.transform, false);
                        ui.JournalButton.transform.SetParent(container, false);
                    }

                    var construction = scene.name == "IslandConstruction" ? root.GetComponent<IslandConstructionRoot>() : null;
                    if (construction != null)
                    {
                        // Scaffolding by item size: three first builds, four upgrades, the landmark's.
                        construction.InitialConstructionPrefabs.AddRange(Enumerable.Range(1, 3).Select(size => Prefab<IsoItemConstructionView>(root)));
                        construction.UpgradeConstructionPrefabs.AddRange(Enumerable.Range(1, 4).Select(size => Prefab<IsoItemConstructionView>(root)));
                        construction.LandmarkConstructionPrefabs.Add(Prefab<IsoItemConstructionView>(root));
                    }

                    var shop = scene.name == "ShopPopup" ? root.GetComponent<ShopPopupRoot>() : null;
                    if (shop != null)
                    {
                        var list = shop.ShopListView;
                        var viewport = (RectTransform) list.ScrollRect.transform;
                        viewport.sizeDelta = new Vector2(1200f, 500f);
                        list.ScrollRect.viewport = viewport;
                        list.ScrollRect.content = new GameObject("Content").AddComponent<RectTransform>();
                        list.ScrollRect.content.SetParent(viewport, false);
                        foreach (ShopCard card in new ShopCard[] { list.DefaultShopCard, list.UnlockShopCard, list.LockedShopCard, list.BuiltShopCard, list.SeasonalShopCard })
                        {
                            ((RectTransform) card.transform).sizeDelta = new Vector2(300f, 400f);
                        }
                    }
                }
            };
            SceneManager.sceneLoaded += fillScenes;
        }

        protected static GameObject Prefab<T>(GameObject scene) where T : Component
        {
            var prefab = new GameObject(typeof(T).Name);
            prefab.transform.SetParent(scene.transform, false);
            prefab.SetActive(false);
            SceneManager.FillFields(prefab.AddComponent<T>(), prefab.transform, new HashSet<Type> { typeof(T) });
            return prefab;
        }

        public void Dispose()
        {
            SceneManager.sceneLoaded -= fillScenes;
        }
    }
}
