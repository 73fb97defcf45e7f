/*
 * Shows one offer card. Init writes the title and description into the view and then starts
 * loading the reward's sprite in the background. The controller keeps the pending load until
 * Dispose or the next load. OfferCardView only holds the scene references that the controller
 * writes to.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Services;
using Alsanor.Coroutines;

namespace Alsanor.Adv5.Island
{
    using Coroutines = Alsanor.Coroutines.Coroutines;

    public class OfferCardController : IDisposable
    {
        #region Serialized fields

        protected OfferCardView view;

        #endregion

        #region Private fields

        /// <summary>
        /// Handle of the running sprite-load chain, kept so that Dispose and a repeated LoadSprite
        /// can dispose it.
        /// </summary>
        private Future<object> loadSpriteFuture;

        #endregion

        #region Constructors

        public OfferCardController(OfferCardView view)
        {
            this.view = view;
        }

        #endregion

        #region Public methods

        public void Init(string title, string description, RewardController reward)
        {
            view.TitleText.text = title;
            view.AmountText.text = description;
            
            LoadSprite(reward);
        }

        public void Dispose()
        {
            loadSpriteFuture.SafeDispose();
        }
        #endregion

        #region Private methods

        #region Load sprite

        private void LoadSprite(RewardController reward)
        {
            // The previous chain is disposed before the new one replaces it in the field, so
            // calling Init twice does not leave the first load undisposed.
            loadSpriteFuture.SafeDispose();
            // The steps run in order: show the preloader, fetch the sprite, put it in the image
            // and pass it on, then hide the preloader in the completion step.
            loadSpriteFuture = Coroutines.OnComplete(Coroutines.ContinueWith(Coroutines.ContinueWith(Coroutines.ContinueWith(Coroutines.Empty()
                    ,
                    delegate { view.Preloader.SetActive(true); }), () => reward.GetSprite(null)),
                delegate(Sprite sprite)
                {
                    view.ItemImage.sprite = sprite;
                    return sprite;
                }), delegate { view.Preloader.SetActive(false); }).StartAndCatch();
        }
        #endregion
        #endregion
    }

    public class OfferCardView : MonoBehaviour
    {
        #region Serialized fields

        public TextMeshProUGUI TitleText;
        public TextMeshProUGUI AmountText;
        public Image ItemImage;
        public GameObject Preloader;
        #endregion
    }
}
