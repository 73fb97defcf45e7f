using DG.Tweening;
using UnityEngine;
using Alsanor.Adv5.Core;

namespace Alsanor.Adv5.HiddenObject
{
    /// <summary>
    /// Opens and closes the chest drawer and shows the chest that went into it.
    /// </summary>
    public class DrawerViewContoller
    {
        private const float ArrivalPunch = 0.2f;

        private readonly int OpenParameter = Animator.StringToHash("open");

        [Inject]
        public HiddenObjectSceneController HiddenObjectSceneController { private get; set; }

        [Inject]
        public HiddenObjectUIController HiddenObjectUIController { private get; set; }

        private DrawerView view;

        /// <summary>
        /// A round starts with the drawer closed and empty.
        /// </summary>
        public void Init(DrawerView view)
        {
            this.view = view;
            SetOpen(false);
            SetChestActive(false);
        }

        public void SetOpen(bool open)
        {
            view.Animator.SetBool(OpenParameter, open);
        }

        public void SetChestActive(bool active)
        {
            view.ChestImage.gameObject.SetActive(active);
        }

        public void SetChestSprite(Sprite sprite)
        {
            view.ChestImage.sprite = sprite;
        }

        /// <summary>
        /// The drawer's place as a point of the scene, where a chest flying out of the scene has
        /// to go.
        /// </summary>
        public Vector3 GetWorldPosition()
        {
            Vector2 screenPosition = RectTransformUtility.WorldToScreenPoint(HiddenObjectUIController.SceneRoot.Canvas.worldCamera, view.ChestTarget.position);
            return HiddenObjectSceneController.SceneRoot.Camera.ScreenToWorldPoint(screenPosition);
        }

        /// <summary>
        /// The drawer bumps as the chest lands in it.
        /// </summary>
        public Tween PlayChestArrival(float duration)
        {
            return view.ChestTarget.DOPunchScale(Vector3.one * ArrivalPunch, duration, 1, 0f);
        }
    }
}
