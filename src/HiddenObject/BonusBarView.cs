/*
 * Inspector-assigned references for a bonus bar display, covering its container, progress mask,
 * bonus and multiplier texts, animator, border and particle effects, and the animation curves that
 * drive them.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Alsanor.Adv5.HiddenObject {
    public class BonusBarView : MonoBehaviour {
        public RectTransform Container;
        public Image ProgressBarMask;
        public TextMeshProUGUI BonusText;
        public TextMeshProUGUI MultiplierText;
        public Animator Animator;
        public Transform ProgressBorder;
        public ParticleSystem ProgressParticles;
        public GameObject MaxMultiplierParticles;
        public AnimationCurve ProgressBorderScaling;
        public AnimationCurve ParticleEmission;
    }
}
