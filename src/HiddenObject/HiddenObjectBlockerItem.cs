using UnityEngine;
using Alsanor.Adv5.Services;

namespace Alsanor.Adv5.HiddenObject
{
    /// <summary>
    /// An object that is not to be found but is shown over the scene from a star count on, hiding
    /// the items it covers.
    /// </summary>
    public class HiddenObjectBlockerItem : SceneItem
    {
        [Header("Hidden Object - Blocker")]
        [Range(0, 5)]
        public int VisibleFromStars = 0;

        public bool IsVisible(SceneState scene)
        {
            return scene.Stars >= VisibleFromStars;
        }
    }
}
