/*
 * A view holds the leaderboard texts and animator, and a controller fills the localised title and
 * coming-soon text in Init, then shows or hides the panel through animator triggers. Init must
 * come first, since Show and Replay read the view it stores.
 */
using System;
using Facebook.Unity;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Services;
using Object = UnityEngine.Object;

namespace Alsanor.Adv5.HiddenObject
{
    public class LeaderboardView : MonoBehaviour
    {
        public TextMeshProUGUI Title;
        public TextMeshProUGUI ComingSoon;
        public Animator Animator;
    }

    public class LeaderboardViewController
    {
        [Inject] public LocalisationService LocalisationService { private get; set; }

        private readonly int DisplayTrigger = Animator.StringToHash("display");
        private readonly int HideTrigger = Animator.StringToHash("hide");
        private LeaderboardView view;

        public LeaderboardViewController()
        {
        }


        public void Init(LeaderboardView view)
        {
            this.view = view;
            view.Title.text = LocalisationService.GetText("ho.highscore.leaderboard.title");
            view.ComingSoon.text = LocalisationService.GetText("ho.highscore.leaderboard.coming_soon");
        }

        /// <summary>
        /// Both triggers are skipped when no Animator is assigned, leaving the panel as laid out.
        /// </summary>
        public void Show()
        {
            if (view.Animator != null)
                view.Animator.SetTrigger(DisplayTrigger);
        }

        public void Replay()
        {
            if (view.Animator != null)
                view.Animator.SetTrigger(HideTrigger);
        }
    }
}
