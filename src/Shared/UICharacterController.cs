/*
 * Loads a character prefab from its bundle into a container, mirrors its scale by facing, sets the
 * layer and sorting order on every child, triggers the mood on its animator and leaves it
 * inactive. TransitionIn, TransitionOut and ShowImmediate all go through WhenLoaded. Before the
 * instance exists, only the latest request is kept, and SetUpCharacter runs it right after set-up.
 * Each slide replaces the one running, and Dispose drops the futures and destroys the instance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Alsanor.Adv5.Services;
using Alsanor.Coroutines;

namespace Alsanor.Adv5.Shared
{
    /// <summary>
    /// A story character shown in the UI: its prefab comes from the character's bundle and is put
    /// under a container, facing left (-1) or right (1), in a mood the character's animator plays.
    /// It slides in and out from the side it faces away from; a transition asked for before the
    /// character has loaded plays once it has.
    /// </summary>
    public class UICharacterController : IDisposable
    {
        private const string CharacterAssetNameFormat = AssetBundleConstants.BundleRoot + "/characters/{0}/{0}.prefab";
        private const float DefaultTransitionDistance = 100f;
        private const float DefaultTransitionDuration = 0.3f;

        private GameObject character;
        private int facing = 1;
        private Vector3 restPosition;
        private Action pendingTransition;
        private Future loading;
        private Future transition;

        [Inject]
        public AssetBundleService AssetBundleService { private get; set; }

        /// <summary>
        /// Loads the character; the future ends with whether the bundle had it.
        /// </summary>
        public Future<bool> Init(Transform container, string characterId, string mood, int facing, float scale, int layer, int sortingOrder)
        {
            // A negative facing becomes -1 and zero or positive becomes 1, so facing only mirrors
            // the character and never scales it.
            this.facing = facing >= 0 ? 1 : -1;
            var future = LoadCharacter(container, characterId, mood, scale, layer, sortingOrder).StartAndCatch();
            loading = future;
            return future;
        }

        public void TransitionIn(float distance = DefaultTransitionDistance, float duration = DefaultTransitionDuration)
        {
            // Facing 1 with distance 100 starts at offset -100, to the left, and slides to the
            // rest position, so the character enters from the side it faces away from.
            WhenLoaded(() => Slide(-facing * distance, 0f, duration, true));
        }

        public void TransitionOut(float distance = DefaultTransitionDistance, float duration = DefaultTransitionDuration)
        {
            // Ends at -facing × distance, the side it entered from, and the character is
            // deactivated once the slide is done.
            WhenLoaded(() => Slide(0f, -facing * distance, duration, false));
        }

        public void ShowImmediate()
        {
            // A zero duration means the loop in Sliding never runs, so the character goes straight
            // to its rest position and is activated.
            WhenLoaded(() => Slide(0f, 0f, 0f, true));
        }

        public void Dispose()
        {
            loading.SafeDispose();
            transition.SafeDispose();
            // Clearing the queued action keeps a transition requested before Dispose from running.
            pendingTransition = null;
            if (character != null)
            {
                UnityEngine.Object.Destroy(character);
                character = null;
            }
        }

        private IEnumerator<bool> LoadCharacter(Transform container, string characterId, string mood, float scale, int layer, int sortingOrder)
        {
            // The load callback fills prefab; if the callback gives no prefab, it stays null and
            // the future ends with false.
            GameObject prefab = null;
            return AssetBundleService.LoadAssetAsyncIfAvailable<GameObject>(
                    string.Format(AssetBundleConstants.CharacterBundlePathFormat, characterId),
                    string.Format(CharacterAssetNameFormat, characterId),
                    loaded => prefab = loaded)
                .ContinueWith(() =>
                {
                    // The container may have been destroyed during the load, and Unity's == null
                    // is true for destroyed objects, so no instance is made under it.
                    if (prefab == null || container == null)
                    {
                        return false;
                    }

                    SetUpCharacter(UnityEngine.Object.Instantiate(prefab, container, false), mood, scale, layer, sortingOrder);
                    return true;
                });
        }

        private void SetUpCharacter(GameObject instance, string mood, float scale, int layer, int sortingOrder)
        {
            character = instance;
            // A negative x scale mirrors the prefab: facing -1 with scale 0.5 gives (-0.5, 0.5,
            // 1).
            character.transform.localScale = new Vector3(facing * scale, scale, 1f);
            // Every slide offsets along x from this local position.
            restPosition = character.transform.localPosition;
            foreach (var child in character.GetComponentsInChildren<Transform>(true))
            {
                child.gameObject.layer = layer;
            }

            foreach (var renderer in character.GetComponentsInChildren<Renderer>(true))
            {
                renderer.sortingOrder = sortingOrder;
            }

            var animator = character.GetComponentInChildren<Animator>();
            if (animator != null)
            {
                animator.SetTrigger(mood);
            }

            // The character stays hidden until a slide activates it, so it doesn't appear at rest
            // before its transition.
            character.SetActive(false);
            // The pending action is taken and cleared before it is called, so it runs once.
            var transitionToRun = pendingTransition;
            pendingTransition = null;
            if (transitionToRun != null)
            {
                transitionToRun();
            }
        }

        private void WhenLoaded(Action transitionToRun)
        {
            if (character != null)
            {
                transitionToRun();
            }
            else
            {
                // Only the last request made before loading is kept; an earlier one is
                // overwritten.
                pendingTransition = transitionToRun;
            }
        }

        private void Slide(float fromOffset, float toOffset, float duration, bool visibleAtEnd)
        {
            // A new slide cuts off the running one and starts from its own from-offset, not from
            // where the old one stopped.
            transition.SafeDispose();
            character.SetActive(true);
            transition = Coroutines.Coroutines.Start(Sliding(fromOffset, toOffset, duration, visibleAtEnd));
        }

        private IEnumerator Sliding(float fromOffset, float toOffset, float duration, bool visibleAtEnd)
        {
            for (float time = 0f; time < duration; time += Time.deltaTime)
            {
                character.transform.localPosition = restPosition + Vector3.right * Mathf.Lerp(fromOffset, toOffset, time / duration);
                yield return null;
            }

            // The loop usually stops short of toOffset (duration 0.3 at 0.1 s frames lerps at 0,
            // 1/3 and 2/3), so the end position is set exactly here.
            character.transform.localPosition = restPosition + Vector3.right * toOffset;
            character.SetActive(visibleAtEnd);
        }
    }
}
