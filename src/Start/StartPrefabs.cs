using UnityEngine;
using UnityEngine.EventSystems;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Services;

namespace Alsanor.Adv5.Start
{
    /// <summary>
    /// The prefabs the start-up copies into the game: logger, life cycle, event system, cameras,
    /// video player and the sprite libraries of rewards and materials. The copies outlive the
    /// scenes, as the prefabs carry DontDestroyOnLoad.
    /// </summary>
    public class StartPrefabs : MonoBehaviour
    {
        public NLogConfig LoggerPrefab;
        public NLogConfig LoggerDebugPrefab;
        public NLogConfig LoggerWebGLPrefab;
        public LifeCycle LifeCyclePrefab;
        public EventSystem EventSystemPrefab;
        public Camera BackgroundCamera;
        public Camera UICamera;
        public GameObject VideoPlayerPrefab;
        public SpriteLibrary RewardsSpriteLibrary;
        public SpriteLibrary MaterialsSpriteLibrary;
    }
}
