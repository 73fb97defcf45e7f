namespace Alsanor.Adv5.Services
{
    /// <summary>
    /// Names of the asset bundles and of the assets in them. Bundle names are paths of the CDN's
    /// manifest, asset names the paths the assets had in the project under BundleRoot.
    /// </summary>
    public static class AssetBundleConstants
    {
        public const string BundleRoot = "assets/bundles";

        public const string SD = "sd";
        public const string HD = "hd";

        public const string SceneRootName = "SceneRoot";

        // locales: the bundle of the game texts per locale ({0}), shipped with the app for the
        // first start and downloaded newer later
        public const string BundledGameLocalesBundlePath = "locale/game-locales-bundled";
        public const string BundledGameLocalesAssetName = "bundled.json";
        public const string GameLocalesBundleName = "game-locales-{0}";
        public const string GameLocalesAssetName = "game.json";
        public const string PhotobookLocalesAssetName = "photobook.json";
        public const string LandmarksLocalesAssetName = "landmarks.json";
        public const string LocalisationDevBundleModifier = "-dev";
        public const string LocalisationDevIdentifier = "dev";

        // chapters: {0} is the chapter id, e.g. "001"; in the Locale... formats {0} is the locale
        // and {1} the chapter id
        public const string ChapterLocalesBundleFormat = "chapter-{0}-locales";
        public const string LocaleSceneDialguesAssetNameFormat = BundleRoot + "/locales/{0}/chapters/{1}/dialogues.json";
        public const string LocaleHiddenObjectSceneItemsAssetNameFormat = BundleRoot + "/locales/{0}/chapters/{1}/{2}-items.json";
        public const string LocaleAdventureSceneLineAssetNameFormat = BundleRoot + "/locales/{0}/chapters/{1}/adventure.json";
        public const string ChapterThumbnailsBundleFormat = "chapter-{0}-thumbnails";
        public const string ChapterThumbnailsAssetNameFormat = BundleRoot + "/chapters/{0}/thumbnails/{1}.png";
        public const string ChapterDialogueAssetNameFormat = BundleRoot + "/chapters/{0}/chapter-{0}-{1}.json";
        public const string ClueBundleFormat = "chapter-{0}-clues";
        public const string ClueBundlePathFormat = "chapters/{0}/{1}";

        public const string CharacterBundlePathFormat = "characters/{0}";
        public const string SeasonalBundlePathFormat = "seasonal/{0}";

        public const string LandmarkBundlePathFormat = "landmarks/{0}";
        public const string LandmarkSpriteNameFormat = "landmark-{0}-level-{1}";

        // dialogues: a dialogue set's bundle and the bundle of its own backgrounds
        public const string DialogueBackgroundBundlePathFormat = "dialogues/{0}";
        public const string DialogueBackgroundBundleFormat = "{0}-backgrounds";
        public const string LandmarkDialogueBackgroundFormat = "{0}-{1}";
        public const string LandmarkDialoguesAssetBundleName = "locale/jj-landmarks-{0}-locale";
        public const string LandmarkDialogueAssetNameFormat = BundleRoot + "/locales/{0}/jj-landmarks/jj-landmarks-{1}.json";

        public const string IntroMusicBundleName = "music/music-intro";
        public const string IntroMusicAssetName = BundleRoot + "/music/intro.wav";
        public const string IslandMusicBundleName = "music/music-island";
        public const string IslandMusicAssetName = BundleRoot + "/music/island.wav";
    }
}
