namespace Alsanor.Adv5.Core
{
    /// <summary>
    /// Rendering layers, by their index in the project's layer settings.
    /// </summary>
    public static class LayerConstants
    {
        public const int Default = 0;
        public const int UI = 5;
    }
}
