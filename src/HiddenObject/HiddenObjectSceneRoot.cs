using UnityEngine;
using Alsanor.Adv5.Core;

namespace Alsanor.Adv5.HiddenObject
{
    /// <summary>
    /// The world of a hidden-object scene: the level is moved under SceneParent, the camera looks
    /// at it, and the collider spanning the scene takes the taps and drags.
    /// </summary>
    public class HiddenObjectSceneRoot : SceneRoot<HiddenObjectSceneRoot, HiddenObjectSceneController>
    {
        public Transform SceneParent;
        public Camera Camera;
        public BoxCollider2D Collider;
        public GameObject HintEffect;
        public CollectItemAnimationData CollectItemAnimationData;
        public SpawnChestAnimationData SpawnChestAnimationData;
    }
}
