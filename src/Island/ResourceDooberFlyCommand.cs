/*
 * Animates one to five icons of a resource along curved paths, either from a screen point into the
 * resource's HUD counter or out of it, as an awaitable coroutine. The counter is held before any
 * icon spawns and is released only after the shared tween sequence has finished and the icons are
 * destroyed, so its number updates once at the end. Sorting order and optional input blocking are
 * set on the icon layer for the flight, and input is unblocked only when the coroutine runs to its
 * end.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Hud;
using Alsanor.Coroutines;

namespace Alsanor.Adv5.Island
{
    /// <summary>
    /// Flies a few icons of a resource between a screen point and the resource's HUD counter, one
    /// after another; the counter is held while they fly and catches up when the last one lands.
    /// </summary>
    public class ResourceDooberFlyCommand : ICommandAsync
    {
        /// <summary>
        /// Caps the icon count whatever the amount: 3 gives three icons, 250 gives five.
        /// </summary>
        private const int MaxDoobers = 5;
        private const float FlyDuration = 0.6f;
        /// <summary>
        /// Start delay between consecutive icons: with five icons the last one starts at 0.32 s, so
        /// the sequence lasts 0.92 s.
        /// </summary>
        private const float Stagger = 0.08f;
        /// <summary>
        /// Random scatter of each start point on both axes, and also the height the path's midpoint
        /// is raised above the straight line.
        /// </summary>
        private const float Spread = 40f;

        private readonly ResourceType resourceType;
        private readonly DooberFlyConfig config;
        private readonly Sprite sprite;

        public ResourceDooberFlyCommand(ResourceType resourceType, DooberFlyConfig config)
        {
            this.resourceType = resourceType;
            this.config = config;
        }

        /// <summary>
        /// A sprite given here is used instead of the icon read from the HUD counter.
        /// </summary>
        public ResourceDooberFlyCommand(ResourceType resourceType, DooberFlyConfig config, Sprite sprite)
        {
            this.resourceType = resourceType;
            this.config = config;
            this.sprite = sprite;
        }

        [Inject] public HudViewControllerService HudViewControllerService { private get; set; }
        [Inject] public DooberUIController DooberUIController { private get; set; }

        public IEnumerator Execute()
        {
            IHudViewController hudController = HudViewControllerService.GetController(resourceType);
            Vector3 screenPoint = config.ScreenPos;
            Vector3 hudPoint = hudController.IconTransform.position;
            // Direction only swaps the two endpoints, so the path shape is the same both ways.
            Vector3 from = config.Direction == DooberFlyDirection.ToResource ? screenPoint : hudPoint;
            Vector3 to = config.Direction == DooberFlyDirection.ToResource ? hudPoint : screenPoint;
            // GetHudIcon returns null when the HUD icon has no Image component.
            Sprite icon = sprite != null ? sprite : GetHudIcon(hudController);

            // Abs makes spending (a negative amount) fly as many icons as gaining, and an amount
            // of zero still flies one.
            int count = Mathf.Clamp(Mathf.Abs(config.Resource.Amount), 1, MaxDoobers);
            var sequence = DOTween.Sequence();
            var doobers = new List<Image>();

            DooberUIController.SetSortingOrder(config.SortingOrder);
            if (config.BlockInput)
            {
                DooberUIController.BlockInput(true);
            }

            // Holds the counter so it does not show the new value before the icons arrive;
            // ContinueUpdate at the end releases it.
            hudController.PreventUpdate();

            for (int i = 0; i < count; i++)
            {
                Vector3 start = from + new Vector3(Random.Range(-Spread, Spread), Random.Range(-Spread, Spread), 0f);
                // The raised midpoint bends each path upward, and DOPath starts from the icon's
                // spawn position.
                Vector3 middle = Vector3.Lerp(start, to, 0.5f) + Vector3.up * Spread;
                Image doober = DooberUIController.SpawnDoober(icon, start);
                doober.raycastTarget = config.KeepCollision;
                doobers.Add(doober);
                // Insert at i * Stagger places every icon on one timeline, offset in time, so a
                // single WaitForCompletion covers them all.
                sequence.Insert(i * Stagger, doober.transform.DOPath(new[] {middle, to}, FlyDuration).SetEase(Ease.InQuad));
            }

            yield return sequence.WaitForCompletion();

            // Icons are destroyed only after the whole sequence ends, so the early ones wait at
            // the target until the last one lands.
            foreach (Image doober in doobers)
            {
                doober.DestroyOwner();
            }

            if (config.ShowFlourish)
            {
                DooberUIController.PlayFlourish(to);
            }

            if (config.BlockInput)
            {
                DooberUIController.BlockInput(false);
            }

            hudController.ContinueUpdate();
            hudController.UpdateResource(true);
        }

        private static Sprite GetHudIcon(IHudViewController hudController)
        {
            Image image = hudController.IconTransform.GetComponent<Image>();
            return image != null ? image.sprite : null;
        }
    }
}
