/*
 * Animates a chest that appears at a world position, punches in scale, flies to the drawer and
 * plays the drawer's arrival. At the same time a nested DrawerAnimation opens the drawer and
 * reveals the chest. CreateTween instantiates the chest hidden, builds the sequence from the
 * SpawnChestAnimationData on the scene root, and destroys the chest object when the sequence
 * completes.
 */
using DG.Tweening;
using UnityEngine;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Services;

namespace Alsanor.Adv5.HiddenObject 
{
    public class SpawnChestAnimation
    {
        public SpawnChestAnimation(SceneChestConfig config, Vector2 origin) 
        {
            chestConfig = config;
            this.origin = origin;
        }

        [Inject]
        public InjectionFactory InjectionFactory { get; set; }

        [Inject]
        public HiddenObjectSceneController HiddenObjectSceneController { get; set; }

        [Inject]
        public HiddenObjectUIController HiddenObjectUIController { get; set; }

        [Inject]
        public DrawerViewContoller DrawerViewContoller { get; set; }
        
        [Inject]
        public SceneEffectOverlayController SceneEffectOverlayController { get; set; }

        [Inject]
        public ChestsSpriteLibraryController ChestsSpriteLibraryController { private get; set; }

        private Vector2 origin;
        private SceneChestConfig chestConfig;

        public Tween CreateTween() 
        {
            var data = HiddenObjectSceneController.SceneRoot.SpawnChestAnimationData;

            // The drawer position is read once when the tween is built, so the chest flies to
            // where the drawer was at that moment.
            var drawerPosition = DrawerViewContoller.GetWorldPosition();

            GameObject chest = CreateChest(chestConfig, origin);
            var sequence = DOTween.Sequence();
            sequence.AppendInterval(data.StartDelay);
            // The chest was created inactive and only becomes visible after StartDelay.
            sequence.AppendCallback(() => chest.gameObject.SetActive(true));
            // The punch is relative to the chest's current local scale times InPunchScale, with
            // one vibration and an elasticity of 0.25.
            sequence.Append(chest.transform.DOPunchScale(chest.transform.localScale * data.InPunchScale, data.InPunchScaleDuration, 1, 0.25f));
            sequence.Append(chest.transform.DOMoveX(drawerPosition.x, data.MoveDuration).SetEase(data.MoveXEaseType));
            sequence.Join(chest.transform.DOMoveY(drawerPosition.y, data.MoveDuration).SetEase(data.MoveYEaseType));
            sequence.Append(DrawerViewContoller.PlayChestArrival(data.OutScaleDuration));

            var drawerAnimation = InjectionFactory.Create<DrawerAnimation>(chestConfig, data.MoveDuration, data.DrawerIdleDuration).CreateTween();
            // With the defaults the drawer animation starts at 0.2 + 0.2 = 0.4 s, when the move
            // begins. Its delay equals MoveDuration, so it reveals the chest at 1.1 s as the
            // flying chest arrives, and it closes the drawer at 1.3 s.
            sequence.Insert(data.StartDelay + data.InPunchScaleDuration, drawerAnimation);
            // The flying copy is destroyed on completion; the drawer keeps showing its own chest
            // sprite.
            sequence.OnComplete(() => Object.Destroy(chest));

            return sequence;
        }

        private GameObject CreateChest(SceneChestConfig config, Vector2 position)
        {
            var prefabGo = HiddenObjectUIController.SceneRoot.ChestPrefab.gameObject;
            var chest = Object.Instantiate(prefabGo);
            // The prefab's local scale is copied, and the punch in CreateTween is based on this
            // scale.
            chest.transform.localScale = prefabGo.transform.localScale;

            chest.transform.position = position;
            chest.gameObject.SetActive(false);
            chest.GetComponent<SpriteRenderer>().sprite = ChestsSpriteLibraryController.GetSprite(config);
            // The chest is drawn by the effect overlay camera, the same camera used for collected
            // items.
            SceneEffectOverlayController.RenderWithEffectOverlayCamera(chest);

            return chest;
        }
    }

    /// <summary>
    /// Inspector-editable tuning for the chest spawn. Durations are in seconds, and InPunchScale
    /// multiplies the chest's local scale.
    /// </summary>
    [System.Serializable]
    public class SpawnChestAnimationData 
    {
        public Ease MoveXEaseType = Ease.InCubic;
        public Ease MoveYEaseType = Ease.InCubic;
        public float StartDelay = 0.2f;
        public float InPunchScale = 1.2f;
        public float InPunchScaleDuration = 0.2f;
        public float MoveDuration = 0.7f;
        public float OutScaleDuration = 0.2f;
        public float DrawerIdleDuration = 0.2f;
    }
}
