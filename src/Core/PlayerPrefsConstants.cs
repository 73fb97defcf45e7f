namespace Alsanor.Adv5.Core
{
    /// <summary>
    /// Keys of the values kept in PlayerPrefs, outside the game state.
    /// </summary>
    public static class PlayerPrefsConstants
    {
        public const string CleanAssetCache = "clean_asset_cache";
        public const string LocalisationDev = "localisation_dev";
        public const string LocalisationHoDev = "localisation_ho_dev";
        public const string AdUnitIdDev = "ad_unit_id_dev";
        public const string TestModeChapter = "test_mode_chapter";
        public const string MusicVolume = "music_volume";
        public const string SfxVolume = "sfx_volume";
    }
}
