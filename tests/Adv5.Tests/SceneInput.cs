/*
 * Supplies the scene content that scene bundles and scene files would otherwise provide. While an
 * instance is alive, every scene load fills empty UI arrays with blank components, and loading the
 * scene named sceneId also builds a level of items. The constructor subscribes to sceneLoaded and
 * Dispose unsubscribes, so an instance should wrap the loads it serves in a using block.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.HiddenObject;
using Alsanor.Adv5.SceneBrowser;
using Alsanor.Adv5.Services;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Adv5.Tests
{
    /// <summary>
    /// The scene content the game gets from its scene bundles and scene files: the browser's
    /// scene cards, the item name list, the highscore star bar, and the level of the scene (001-01 unless given)
    /// (a SceneRoot with items of difficulties 0..2, a clue and a blocker).
    /// </summary>
    internal sealed class SceneInput : IDisposable
    {
        /// <summary>
        /// BuildLevel places this many difficulty-1 items, 150 apart from x 100 to x 1450.
        /// </summary>
        public const int EasyItems = 10;

        private readonly string sceneId;

        public SceneInput(string sceneId = "001-01")
        {
            this.sceneId = sceneId;
            SceneManager.sceneLoaded += OnSceneLoaded;
        }

        public void Dispose()
        {
            SceneManager.sceneLoaded -= OnSceneLoaded;
        }

        private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
        {
            // Only the scene named sceneId gets a level, but the UI fills below run on every load.
            if (scene.name == sceneId)
            {
                BuildLevel();
            }

            // Only lists whose SceneCards are still empty are filled, so a later load never
            // replaces cards already made.
            foreach (var list in Object.FindObjectsOfType<SceneBrowserListView>().Where(l => l.SceneCards.Length == 0))
            {
                // The travel screen starts hidden.
                list.GetComponentInParent<SceneBrowserRoot>().TravelView.gameObject.SetActive(false);
                // Each list gets MaxScenesPerChapter blank cards. Each card then gets
                // MaxStarsPerScene star views and an Image on its button.
                list.SceneCards = Blanks<HOSceneCard>(SceneConstants.MaxScenesPerChapter, list.transform);
                foreach (var card in list.SceneCards)
                {
                    card.StarBarView.StarViews = Blanks<SceneBrowserStarView>(SceneConstants.MaxStarsPerScene, card.transform);
                    card.Button.gameObject.AddComponent<Image>();
                }
            }

            foreach (var ui in Object.FindObjectsOfType<HiddenObjectUIRoot>().Where(u => u.ItemNames.Length == 0))
            {
                ui.ItemNames = Blanks<ItemNameView>(SceneConstants.MaxActiveObjects, ui.transform);
                // The points text that pops up at a find.
                ui.CollectedItemTextPrototype.gameObject.AddComponent<TMPro.TextMeshProUGUI>();
            }

            // Highscore views get star bars the same way, again only when theirs are still empty.
            foreach (var highscore in Object.FindObjectsOfType<HighscoreView>().Where(h => h.StarBar.Length == 0))
            {
                highscore.StarBar = Blanks<StarView>(SceneConstants.MaxStarsPerScene, highscore.transform);
            }
        }

        private static void BuildLevel()
        {
            var root = new GameObject(AssetBundleConstants.SceneRootName);
            for (int i = 0; i < EasyItems; i++)
            {
                // Items easy_0 to easy_9 sit in a row at y 200, at x 100, 250 and so on up to
                // 1450.
                Item<HiddenObjectSceneItem>(root, "easy_" + i, 100f + i * 150f, 200f).Difficulty = 1;
            }

            // The row at y 800 holds items 300 apart: two difficulty-2 items, one of difficulty 0,
            // a clue named with CluePrefix, and a blocker visible from 2 stars.
            Item<HiddenObjectSceneItem>(root, "hard_0", 100f, 800f).Difficulty = 2;
            Item<HiddenObjectSceneItem>(root, "hard_1", 400f, 800f).Difficulty = 2;
            Item<HiddenObjectSceneItem>(root, "trivial", 700f, 800f).Difficulty = 0;
            Item<HiddenObjectClueItem>(root, SceneConstants.CluePrefix + "1", 1000f, 800f);
            Item<HiddenObjectBlockerItem>(root, "blocker", 1300f, 800f).VisibleFromStars = 2;
        }

        private static T Item<T>(GameObject root, string name, float x, float y) where T : SceneItem
        {
            var go = new GameObject(name);
            go.transform.SetParent(root.transform);
            go.transform.position = new Vector3(x, y, 0f);
            // Item and Origin both point to the object itself, while cover and cast are child
            // objects.
            var item = go.AddComponent<T>();
            item.Item = go;
            item.Origin = go;
            item.Cover = Child(go, "cover");
            item.Cast = Child(go, "cast");
            go.AddComponent<SpriteRenderer>();
            var collider = go.AddComponent<BoxCollider2D>();
            // A 50 by 50 box collider at the item's position becomes its Collider.
            collider.size = new Vector2(50f, 50f);
            item.Collider = collider;
            return item;
        }

        private static GameObject Child(GameObject parent, string name)
        {
            var child = new GameObject(name);
            // Passing false keeps the local position at zero, so the child sits exactly on its
            // parent.
            child.transform.SetParent(parent.transform, false);
            return child;
        }

        internal static T[] Blanks<T>(int count, Transform parent) where T : Component
        {
            var blanks = new T[count];
            for (int i = 0; i < count; i++)
            {
                // Blanks are named by type and index, such as StarView_0, and parented without
                // being moved.
                var go = new GameObject(typeof(T).Name + "_" + i);
                go.transform.SetParent(parent, false);
                blanks[i] = go.AddComponent<T>();
                SceneManager.FillFields(blanks[i], go.transform, new HashSet<Type> { typeof(T) });
            }

            return blanks;
        }
    }
}
