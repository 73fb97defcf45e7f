using UnityEngine;

namespace Alsanor.Adv5.SceneBrowser
{
    /// <summary>
    /// A scene card with the scene's star bar and one clue slot per clue the scene hides.
    /// </summary>
    public class HOSceneCard : SceneCard
    {
        public SceneBrowserStarBarView StarBarView;
        public SceneBrowserClueView[] ClueViews;
    }
}
