/*
 * Tests framework rules on small types declared here: two scene root and controller pairs that the
 * static constructor registers with SceneManager, and RuleMade for the injection factory. The
 * bundle test overwrites the funnel locale bundle in a data copy. The scene and popup tests boot
 * to login first and take their loaders from the game. The last two tests need no boot: they check
 * which constructor InjectionFactory picks and how JSON nodes unwrap strings and treat missing
 * keys.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.FacebookConnect;
using Alsanor.Coroutines;
using Alsanor.Foundation.Json;
using Alsanor.Services.AssetBundleManager;
using strange.extensions.injector.impl;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Assert = Xunit.Assert;

namespace Adv5.Tests
{
    public class RuleFirstRoot : SceneRoot<RuleFirstRoot, RuleFirstController>
    {
    }

    public class RuleFirstController : SceneController<RuleFirstController, RuleFirstRoot>
    {
        /// <summary>
        /// Counts Init calls, so a test can see how often the controller was initialised.
        /// </summary>
        public int Inits;

        public override IEnumerator Init()
        {
            // Counted when Init is called, before the base enumerator is returned, so it counts
            // calls rather than finished runs.
            Inits++;
            return base.Init();
        }
    }

    public class RuleSecondRoot : SceneRoot<RuleSecondRoot, RuleSecondController>
    {
    }

    public class RuleSecondController : SceneController<RuleSecondController, RuleSecondRoot>
    {
    }

    public class RuleMade
    {
        public readonly string Name;
        public readonly float Scale;
        public readonly string[] Parts;

        /// <summary>
        /// Scale is 2 when the factory passes only the name.
        /// </summary>
        public RuleMade(string name, float scale = 2f)
        {
            Name = name;
            Scale = scale;
        }

        public RuleMade(string[] parts)
        {
            Parts = parts;
        }

        /// <summary>
        /// Set by injection after construction, which the factory test checks.
        /// </summary>
        [Inject]
        public SceneLoader SceneLoader { get; set; }
    }

    /// <summary>
    /// Rules of the framework the game's jobs rest on: bundle errors, scene and popup loading,
    /// the injection factory and JSON nodes.
    /// </summary>
    public class FrameworkRuleTests
    {
        private const string FunnelLocales = "locale/jj-funnel-locale";

        static FrameworkRuleTests()
        {
            // Maps each root's scene name to its root type so these test scenes can load; the
            // static constructor runs once, before the class's first test.
            SceneManager.Register(SceneLoader.SceneName(typeof(RuleFirstRoot)), typeof(RuleFirstRoot));
            SceneManager.Register(SceneLoader.SceneName(typeof(RuleSecondRoot)), typeof(RuleSecondRoot));
        }

        [Fact]
        public void ABundleThatIsNotABundleIsCorruptAndAMissingAssetIsNotFound()
        {
            Game.WithDataCopy(copy =>
            {
                // Every file of the funnel locale bundle in the Android CDN folder is replaced
                // with HTML text, so loading it fails as corrupt.
                foreach (var bundle in Directory.GetFiles(Path.Combine(copy, "cdn", "1", "Android", "locale"), "jj-funnel-locale_*"))
                {
                    File.WriteAllText(bundle, "<html>not a bundle</html>");
                }
            }, () =>
            {
                var corrupt = AssetBundleManagerTests.SetupService();
                var error = Assert.Throws<CorruptAssetBundleException>(() => AssetBundleManagerTests.Run(corrupt.LoadAssetBundle(FunnelLocales)));
                Assert.Contains("jj-funnel-locale", error.AssetBundle);
            });

            // Outside the data copy the bundle is intact, so a path that is not in it gives
            // AssetNotFoundException.
            var service = AssetBundleManagerTests.SetupService();
            var missing = Assert.Throws<AssetNotFoundException>(() =>
                AssetBundleManagerTests.Run(service.LoadAssetAsync<TextAsset>(FunnelLocales, "assets/no-such-asset.json")));
            Assert.Contains("jj-funnel-locale", missing.AssetBundle);
            Assert.Equal("assets/no-such-asset.json", missing.AssetPath);
        }

        [Fact]
        public void ALoadedSceneIsNotLoadedTwiceAndUnloadTakesItAway()
        {
            Game.Boot();
            Game.Await<LoginRoot>();
            var loader = Game.Get<SceneLoader>();

            var first = AssetBundleManagerTests.Run(loader.Load<RuleFirstController>(typeof(RuleFirstRoot), LoadSceneMode.Additive));
            // A second Load of a loaded root returns the same controller.
            var again = AssetBundleManagerTests.Run(loader.Load<RuleFirstController>(typeof(RuleFirstRoot), LoadSceneMode.Additive));
            Assert.Same(first, again);
            // Init ran once for each Load call, even though the scene exists only once.
            Assert.Equal(2, first.Inits);
            Assert.Single(UnityEngine.Object.FindObjectsOfType<RuleFirstRoot>());
            Assert.Same(first, loader.GetLoadedController(typeof(RuleFirstController)));
            Assert.Same(first, Game.Get<RuleFirstController>());

            loader.Unload(typeof(RuleFirstRoot));
            // Half a second of engine time for the unload to finish.
            EngineLoop.Run(0.5f);
            Assert.False(loader.HasRootLoaded(typeof(RuleFirstRoot)));
            Assert.Empty(UnityEngine.Object.FindObjectsOfType<RuleFirstRoot>());
            // After the unload, a fresh Load creates a new controller.
            Assert.NotSame(first, AssetBundleManagerTests.Run(loader.Load<RuleFirstController>(typeof(RuleFirstRoot), LoadSceneMode.Additive)));
        }

        [Fact]
        public void ThePopupAfterAnOpenPopupShowsOnlyOnceItHasClosed()
        {
            Game.Boot();
            Game.Await<LoginRoot>();
            var popups = Game.Get<PopupLoader>();
            var loader = Game.Get<SceneLoader>();

            // Both popups are queued, but only the first shows while it is open.
            popups.Load<RuleFirstRoot, RuleFirstController>();
            popups.Load<RuleSecondRoot, RuleSecondController>();
            var first = Game.Await<RuleFirstRoot>();
            EngineLoop.Run(1f);
            Assert.Null(Game.Find<RuleSecondRoot>());
            Assert.True(popups.HasEntries());

            // Deactivating the first popup counts as closing it and lets the second one load.
            first.gameObject.SetActive(false);
            Game.Await<RuleSecondRoot>();
            Assert.True(loader.HasRootLoaded(typeof(RuleSecondRoot)));
        }

        [Fact]
        public void TheFactoryPicksTheConstructorForTheArgumentsAndInjectsTheResult()
        {
            var binder = new InjectionBinder();
            // The injector and a SceneLoader are bound so the factory can inject RuleMade's
            // SceneLoader property.
            binder.Bind<strange.extensions.injector.api.IInjector>().ToValue(binder.injector);
            var sceneLoader = new SceneLoader();
            binder.Bind<SceneLoader>().ToValue(sceneLoader);
            var factory = new InjectionFactory(binder.injector);

            // One string matches the (name, scale) constructor with its default, so Scale is 2.
            var defaulted = factory.Create<RuleMade>("name");
            Assert.Equal("name", defaulted.Name);
            Assert.Equal(2f, defaulted.Scale);
            Assert.Same(sceneLoader, defaulted.SceneLoader);

            // The int 3 reaches the float scale parameter.
            Assert.Equal(3f, factory.Create<RuleMade>("name", 3).Scale);
            Assert.Equal(new[] { "a", "b" }, factory.Create<RuleMade>(new[] { "a", "b" }).Parts);
            // Three ints match no constructor, so Create throws ArgumentException.
            Assert.Throws<ArgumentException>(() => factory.Create<RuleMade>(1, 2, 3));
        }

        [Fact]
        public void AStringHoldingJsonUnwrapsAndAMissingKeyGivesANullNode()
        {
            // config holds a string whose text is JSON; plain holds ordinary text.
            var node = JSON.Deserialize("{\"config\": \"{\\\"steps\\\": [1, 2]}\", \"plain\": \"text\"}");

            var unwrapped = node["config"].Unwrap();
            Assert.Equal(new[] { 1, 2 }, unwrapped["steps"].AsCollection().Select(step => step.AsInt()));
            // Unwrap on a string that is not JSON gives back the same text.
            Assert.Equal("text", node["plain"].Unwrap().AsString());
            // Indexing a missing key gives a null node that can be indexed again without throwing.
            Assert.True(node["missing"]["deeper"].IsNull);
            Assert.Null(node["missing"].AsString());
            Assert.False(node.HasKey("missing"));
        }
    }
}
