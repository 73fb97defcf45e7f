/*
 * Gives the island's blank scenes the child objects, prefabs, lists and sizes the game's code
 * reads from them, for as long as a test instance lives. The constructor subscribes one handler to
 * SceneManager.sceneLoaded, and Dispose removes it. xUnit builds a new instance for each test and
 * calls Dispose after it, so the handler runs only for scenes loaded during that test. On each
 * load the handler checks the scene name and then looks for the matching root component on each
 * root object, and only a match gets content. Prefab makes the inactive prefab objects those
 * blocks need, and OpenStarBoxPopupWithOneBox is a shared step for the star box tests.
 */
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
        /// <summary>
        /// The handler is kept in a field so Dispose can unsubscribe the same delegate instance;
        /// removing a freshly written lambda would not match it, and the handler would stay
        /// subscribed.
        /// </summary>
        private readonly Action<Scene, LoadSceneMode> fillScenes;

        /// <summary>
        /// The blank scenes get the content the game's code needs of them: the photobook button in
        /// a container of its own, the construction scaffolding prefabs, the shop list's viewport,
        /// content and card sizes.
        /// </summary>
        protected IslandTestBase()
        {
            // Runs for every scene that loads. Each root object is tested against every block, but
            // the scene-name check returns null before GetComponent is called, so only the block
            // for the loaded scene can act.
            fillScenes = (scene, mode) =>
            {
                foreach (var root in scene.GetRootGameObjects())
                {
                    var ui = scene.name == "IslandUI" ? root.GetComponent<IslandUIRoot>() : null;
                    if (ui != null)
                    {
                        // The container is created under the root before the button is moved into
                        // it, so the button stays under the same root, one level deeper. Passing
                        // false to SetParent keeps the local position and size values.
                        var container = new GameObject("JournalContainer").AddComponent<RectTransform>();
                        container.SetParent(root.transform, false);
                        ui.JournalButton.transform.SetParent(container, false);
                    }

                    var construction = scene.name == "IslandConstruction" ? root.GetComponent<IslandConstructionRoot>() : null;
                    if (construction != null)
                    {
                        // Scaffolding by item size: three first builds, four upgrades, the landmark's.
                        construction.InitialConstructionPrefabs.AddRange(Enumerable.Range(1, 3).Select(size => Prefab<IsoItemConstructionView>(root)));
                        // Each Prefab call creates a separate inactive object under the root, so
                        // the lists hold 3, 4 and 1 distinct instances; the size argument of the
                        // lambdas is not used.
                        construction.UpgradeConstructionPrefabs.AddRange(Enumerable.Range(1, 4).Select(size => Prefab<IsoItemConstructionView>(root)));
                        construction.LandmarkConstructionPrefabs.Add(Prefab<IsoItemConstructionView>(root));
                    }

                    var isometry = scene.name == "IslandIsometry" ? root.GetComponent<IslandIsometryRoot>() : null;
                    if (isometry != null)
                    {
                        // Art shown until an item's bundle is in: one sprite per item size.
                        isometry.FallbackSprites = Enumerable.Range(1, 3).Select(size => Sprite.Create(new Texture2D(100, 100), new Rect(0f, 0f, 100f, 100f), new Vector2(0.5f, 0.5f))).ToList();
                    }

                    var starbox = scene.name == "StarboxPopup" ? root.GetComponent<StarboxPopupRoot>() : null;
                    if (starbox != null)
                    {
                        // The pool's card prefabs by rarity and the dissolve effect; a slot per card.
                        foreach (string name in new[] { "card_common", "card_rare", "card_epic", "starbox_dissolve_particles" })
                        {
                            // Names starting with "card" get a StarBoxCardView prefab, and the
                            // dissolve entry gets a particle component. The name set on the next
                            // line replaces the type name that Prefab gave the object.
                            var prefab = name.StartsWith("card") ? Prefab<StarBoxCardView>(root) : Prefab<ParticlePlayground.PlaygroundParticlesC>(root);
                            prefab.name = name;
                            // All four prefabs end up as children of the card pool rather than of
                            // the root.
                            prefab.transform.SetParent(starbox.cardPool.transform, false);
                        }

                        // The slot count follows StarBoxConfigService.CardsPerBox, so it changes
                        // with that constant. ToArray runs the selector at once, creating the
                        // slots before they are parented.
                        starbox.CardSlots = Enumerable.Range(0, StarBoxConfigService.CardsPerBox).Select(i => new GameObject("CardSlot").transform).ToArray();
                        foreach (Transform slot in starbox.CardSlots)
                        {
                            // Each slot goes under the popup's root object with its local values
                            // kept.
                            slot.SetParent(root.transform, false);
                        }
                    }

                    var offer = scene.name == "WelcomeOfferPopup" ? root.GetComponent<WelcomeOfferPopupRoot>() : null;
                    if (offer != null)
                    {
                        // A card per reward of the offer.
                        offer.StoreView.Cards = Enumerable.Range(0, 3).Select(i =>
                        {
                            // Prefab builds the card inactive under the store view. SetActive
                            // turns it on, and GetComponent returns the WelcomeOfferCardView that
                            // Prefab added, so the list holds three active cards.
                            var card = Prefab<WelcomeOfferCardView>(offer.StoreView.gameObject);
                            card.SetActive(true);
                            return card.GetComponent<WelcomeOfferCardView>();
                        }).ToList();
                    }

                    var shop = scene.name == "ShopPopup" ? root.GetComponent<ShopPopupRoot>() : null;
                    if (shop != null)
                    {
                        var list = shop.ShopListView;
                        // The ScrollRect's own transform serves as the viewport; the cast requires
                        // it to be a RectTransform.
                        var viewport = (RectTransform) list.ScrollRect.transform;
                        viewport.sizeDelta = new Vector2(1200f, 500f);
                        list.ScrollRect.viewport = viewport;
                        // The content is a new RectTransform placed under the viewport, which is
                        // where the shop list adds its cards.
                        list.ScrollRect.content = new GameObject("Content").AddComponent<RectTransform>();
                        list.ScrollRect.content.SetParent(viewport, false);
                        // All five card templates get the same 300x400 size, so four card widths
                        // fit across the 1200-wide viewport.
                        foreach (ShopCard card in new ShopCard[] { list.DefaultShopCard, list.UnlockShopCard, list.LockedShopCard, list.BuiltShopCard, list.SeasonalShopCard })
                        {
                            ((RectTransform) card.transform).sizeDelta = new Vector2(300f, 400f);
                        }
                    }

                    var photobook = scene.name == "Photobook" ? root.GetComponent<PhotobookRoot>() : null;
                    if (photobook != null)
                    {
                        // The photo's loading bar in a frame of its own; the jigsaw: a camera to touch the
                        // pieces with, a piece (mesh, renderer and collider on one object), a backdrop not
                        // yet blurred, nine start spots in a row and a cut of 3x3 pieces.
                        var loadingBar = new GameObject("LoadingBar").AddComponent<RectTransform>();
                        // The loading bar is created under the detail page, and the page's
                        // LoadingProgress is moved into it.
                        loadingBar.SetParent(photobook.DetailPage.transform, false);
                        photobook.DetailPage.LoadingProgress.transform.SetParent(loadingBar, false);
                        var puzzle = photobook.DetailPage.PuzzleView;
                        // The camera is assigned to the puzzle canvas and then parented under the
                        // root object.
                        puzzle.Canvas.worldCamera = new GameObject("PuzzleCamera").AddComponent<Camera>();
                        puzzle.Canvas.worldCamera.transform.SetParent(root.transform, false);
                        // The piece template stays inactive under the board. Its mesh filter,
                        // renderer and box collider are all added to the piece's own GameObject.
                        var piece = new GameObject("PuzzlePieceView").AddComponent<Alsanor.Adv5.Puzzle.PuzzlePieceView>();
                        piece.gameObject.SetActive(false);
                        piece.transform.SetParent(puzzle.PuzzleBoard, false);
                        piece.MeshFilter = piece.gameObject.AddComponent<MeshFilter>();
                        piece.Renderer = piece.gameObject.AddComponent<MeshRenderer>();
                        // The material is built with a null shader, so nothing here depends on a
                        // real shader asset.
                        piece.Renderer.sharedMaterial = new Material((Shader) null);
                        // The collider's 100x100 face matches the 100-unit spacing of the piece
                        // positions set below.
                        piece.gameObject.AddComponent<BoxCollider>().size = new Vector3(100f, 100f, 1f);
                        puzzle.PuzzlePieceView = piece;
                        puzzle.BlurredBackground = new GameObject("BlurredBackground").AddComponent<UnityEngine.UI.RawImage>();
                        puzzle.BlurredBackground.transform.SetParent(puzzle.transform, false);
                        puzzle.StartPositions = Enumerable.Range(0, 9).Select(i =>
                        {
                            var spot = new GameObject("Start" + i).transform;
                            spot.SetParent(puzzle.transform, false);
                            // Spots are 1000 units apart along x and start one step from the
                            // origin: i = 0 is at 1000 and i = 8 is at 9000.
                            spot.localPosition = new Vector3(1000f * (i + 1), 0f, 0f);
                            return spot;
                        }).ToArray();
                        var template = new Alsanor.Adv5.Puzzle.PuzzleTemplate();
                        // Reflection reads the template's private "pieces" list, and the loop
                        // below fills that same list object. If the field is renamed, GetField
                        // returns null and GetValue throws a NullReferenceException.
                        var pieces = (List<Alsanor.Adv5.Puzzle.PuzzlePiece>) typeof(Alsanor.Adv5.Puzzle.PuzzleTemplate)
                            .GetField("pieces", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(template);
                        for (int id = 0; id < 9; id++)
                        {
                            // x is the column and y the row of a 3x3 grid: id 5 gives x = 2 and y
                            // = 1.
                            int x = id % 3, y = id / 3;
                            // Up and down are id ∓ 3, and left and right are added only when the
                            // column allows them; out-of-range ids are dropped. For id 0, {-3, 3,
                            // -1, 1} becomes {3, 1}; for id 4 all of {1, 7, 3, 5} remain.
                            var neighbours = new[] { id - 3, id + 3, x > 0 ? id - 1 : -1, x < 2 ? id + 1 : -1 }.Where(n => n >= 0 && n < 9).ToArray();
                            // Pieces sit 100 units apart, with rows going down in negative y: id 5
                            // is at (200, -100). The mesh and edge arrays are left empty.
                            pieces.Add(new Alsanor.Adv5.Puzzle.PuzzlePiece(id, new Vector2(100f * x, -100f * y), new Vector3[0], new int[0], new Vector2[0], neighbours));
                        }

                        // The filled template is added to the puzzle's library.
                        puzzle.TemplateLibrary.Templates.Add(template);
                    }

                    var landmark = scene.name == "LandmarkPopup" ? root.GetComponent<Alsanor.Adv5.Landmark.LandmarkPopupRoot>() : null;
                    if (landmark != null)
                    {
                        // The steps' list: its viewport and content, the step sizes, two bars a step.
                        var list = landmark.SequenceListView;
                        var viewport = (RectTransform) list.ScrollRect.transform;
                        // The 1200x300 viewport holds six 200-wide steps across, and each step is
                        // as tall as the viewport.
                        viewport.sizeDelta = new Vector2(1200f, 300f);
                        list.ScrollRect.viewport = viewport;
                        list.ScrollRect.content = new GameObject("Content").AddComponent<RectTransform>();
                        list.ScrollRect.content.SetParent(viewport, false);
                        // Both step templates, dots and levels, get the same size and two Image
                        // bars parented under the step itself.
                        foreach (Alsanor.Adv5.Landmark.SequenceView step in new Alsanor.Adv5.Landmark.SequenceView[] { list.DotSequenceView, list.LevelSequenceView })
                        {
                            ((RectTransform) step.transform).sizeDelta = new Vector2(200f, 300f);
                            step.Bars = Enumerable.Range(0, 2).Select(i =>
                            {
                                var bar = new GameObject("Bar" + i).AddComponent<UnityEngine.UI.Image>();
                                bar.transform.SetParent(step.transform, false);
                                return bar;
                            }).ToArray();
                        }
                    }

                    var seasonal = scene.name == "SeasonalSetPopup" ? root.GetComponent<SeasonalSetPopupRoot>() : null;
                    if (seasonal != null)
                    {
                        // The set's list: its viewport and content, the row size.
                        var viewport = (RectTransform) seasonal.ScrollList.transform;
                        // The layout matches the shop and landmark lists: the ScrollList's own
                        // transform is the viewport, and a new Content object sits under it. The
                        // 300x300 row template fits four times across the 1200 width.
                        viewport.sizeDelta = new Vector2(1200f, 300f);
                        seasonal.ScrollList.viewport = viewport;
                        seasonal.ScrollList.content = new GameObject("Content").AddComponent<RectTransform>();
                        seasonal.ScrollList.content.SetParent(viewport, false);
                        ((RectTransform) seasonal.ListContentTemplate.transform).sizeDelta = new Vector2(300f, 300f);
                    }
                }
            };
            // The subscription is made in the constructor, so it is in place before the test body
            // boots the game and loads any scene.
            SceneManager.sceneLoaded += fillScenes;
        }

        /// <summary>
        /// The player gets one star box and opens its popup from the island button.
        /// </summary>
        protected static StarboxPopupRoot OpenStarBoxPopupWithOneBox()
        {
            // The box is added inside IGameStateService.Save so the change goes through the game's
            // save path. The island button then opens the popup.
            Game.Get<IGameStateService>().Save(() => Game.Get<StarBoxStateService>().Add(BoxType.StarBox));
            Game.Click(Game.Find<IslandUIRoot>().StarBoxButton.Button);
            // The popup root is awaited for up to 5 seconds, and its open button is then polled
            // for up to 10 seconds before the popup is returned.
            var popup = Game.Await<StarboxPopupRoot>(5f);
            Game.Until(() => popup.OpenStarboxButton.interactable, 10f, "open button");
            return popup;
        }

        protected static GameObject Prefab<T>(GameObject parent) where T : Component
        {
            // The object is named after T, deactivated before the component is added, and placed
            // under the parent with its local values kept. The new component, its transform and a
            // set holding T are then passed to SceneManager.FillFields.
            var prefab = new GameObject(typeof(T).Name);
            prefab.transform.SetParent(parent.transform, false);
            prefab.SetActive(false);
            SceneManager.FillFields(prefab.AddComponent<T>(), prefab.transform, new HashSet<Type> { typeof(T) });
            return prefab;
        }

        public void Dispose()
        {
            // Removes the same delegate the constructor added, so scenes loaded by later tests are
            // not changed.
            SceneManager.sceneLoaded -= fillScenes;
        }
    }
}
