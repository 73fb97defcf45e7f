/*
 * A scene item with a difficulty from 0 to 4, plus a contact test between two items' colliders
 * that uses the last physics step's results.
 */
using UnityEngine;
using Alsanor.Adv5.Core;


namespace Alsanor.Adv5.HiddenObject {
    public class HiddenObjectSceneItem : SceneItem {
        [Header("Hidden Object - Item")]
        [Range(0, 4)]
        public int Difficulty = 0;
    }

    public static class SceneItemBaseExtensions {
        public static bool IsTouching(this SceneItem item, SceneItem next) {
            return Physics2D.IsTouching(item.Collider, next.Collider);
        }
    }
}
