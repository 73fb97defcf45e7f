/*
 * Holds the video ad screen's references: the in-progress and unavailable views with their texts,
 * the countdown text, and the cancel button with its label.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Alsanor.Adv5.Core;

namespace Alsanor.Adv5.VideoAds
{
    public class VideoAdsRoot : SceneRoot<VideoAdsRoot, VideoAdsController>
    {
        public GameObject InProgressContainer;
        public TextMeshProUGUI InProgressText;
        public GameObject UnavailableContainer;
        public TextMeshProUGUI UnavailableText;
        public TextMeshProUGUI TimeoutText;
        public Button CancelButton;
        public TextMeshProUGUI CancelButtonText;
    }
}
