/*
 * Holds the fixed values the tutorial funnel uses: step names, scene and item ids, asset bundle
 * and locale paths, camera and timer settings, and the rects and pivots of touch overlay buttons.
 * Each rect and pivot pair goes to FunnelTouchOverlayController.InitButtonView. There the pivot
 * becomes the button's pivot and both anchors, the rect position becomes the offset from that
 * anchor, and the rect size becomes the button size.
 */
using UnityEngine;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Services;

namespace Alsanor.Adv5.Tutorial
{
    public static class FunnelConstants
    {
        public static readonly string IntroAssetName = "cliffhangers/cliffhanger-intro-stream.mp4";

        public static readonly string StartStep = "ftue";
        public static readonly string PlaceChairsOnIslandStep = "place_chairs_on_island";
        public static readonly string FinishChairsOnIslandStep = "finish_chairs_on_island";
        public static readonly string UnlockSeasonStep = "unlock_tutorial_season";

        public static readonly string FirstSceneId = "001-01";
        public static readonly string SecondSceneId = "001-02";

        public static readonly int ClueTutorialChapterNumber = 1;
        public static readonly string DialoguesAssetBundleName = "locale/jj-funnel-locale";
        public static readonly string DialoguesSet = "jj-funnel";
        /// <summary>
        /// {0} takes the current bundle locale, as FunnelCaptionsController.DownloadLocales fills
        /// it.
        /// </summary>
        public static readonly string CaptionsAssetNameFormat = AssetBundleConstants.BundleRoot + "/locales/{0}/jj-funnel/jj-funnel-captions.json";
        /// <summary>
        /// Reads DialoguesSet, so it must stay declared below it, since static field initializers
        /// run in textual order; the result is "jj-funnel-001.json".
        /// </summary>
        public static readonly string DialogueAsset = DialoguesSet + "-001.json";
        /// <summary>
        /// Uses the same {0} locale slot as the captions path, for the file named by DialogueAsset.
        /// </summary>
        public static readonly string DialogueAssetNameFormat = AssetBundleConstants.BundleRoot + "/locales/{0}/jj-funnel/jj-funnel-001.json";

        public static readonly string GardenChairsId = "457";
        public static readonly IntVector GardenChairsPosition = new IntVector(46, 51);
        public static readonly float GardenChairsCameraZoom = 0.25f;
        public static readonly float GardenChairsCameraOffsetY = 50;

        /// <summary>
        /// With pivot (0,0) the button is anchored at the parent's lower-left corner, so this is a
        /// 300 by 300 area starting exactly at that corner.
        /// </summary>
        public static readonly Rect ShopButtonRect = new Rect(0, 0, 300, 300);
        public static readonly Vector2 ShopButtonPivot = Vector2.zero;

        public static readonly Rect ShopCardRect = new Rect(0, 0, 560, 850);
        public static readonly Vector2 ShopCardPivot = new Vector2(0.5f, 0.5f);

        public static readonly Rect GardenChairPlacementRect = new Rect(0, 0, 460, 280);
        public static readonly Vector2 GardenChairPlacementPivot = new Vector2(0.5f, 0.0f);

        /// <summary>
        /// With a centered pivot, the negative offset puts the area's center 649 units left of and
        /// 478 units below the parent's center.
        /// </summary>
        public static readonly Rect IslandButtonRect = new Rect(-649, -478, 600, 153);
        public static readonly Vector2 IslandButtonPivot = new Vector2(0.5f, 0.5f);

        public static readonly float WaitUntilDialogueAppears = 1f;

        public static readonly int GardenChairsStartTimer = 30;
        public static readonly double GardenChairsEndTimer = 3;
        public static readonly double UnlockScenePopupDuration = 3d;

        public static readonly Rect GardenChairsFinishRect = new Rect(0, -40, 173, 297);
        public static readonly Vector2 GardenChairsFinishPivot = new Vector2(0.5f, 0.5f);

        /// <summary>
        /// A 2048 by 1536 area centered on the parent; the close button below uses it, so a press
        /// anywhere inside that area counts.
        /// </summary>
        public static readonly Rect FullScreenRect = new Rect(Vector2.zero, new Vector2(2048, 1536));
        public static readonly Vector2 FullScreenPivot = new Vector2(0.5f, 0.5f);

        public static readonly Rect SceneUnlockInvestigateRect = new Rect(new Vector2(0, 90), new Vector2(550, 224));
        public static readonly Vector2 SceneUnlockInvestigatePivot = new Vector2(0.5f, 0.0f);
        /// <summary>
        /// Single shared instances; the shown code sets IsPressed on them but never clears it.
        /// </summary>
        public static readonly FunnelTouchOverlayButton SceneUnlockCloseButton = new FunnelTouchOverlayButton(FullScreenRect, FullScreenPivot);
        public static readonly FunnelTouchOverlayButton SceneUnlockInvestigateButton = new FunnelTouchOverlayButton(SceneUnlockInvestigateRect, SceneUnlockInvestigatePivot);
        public static readonly Rect PlayButtonRect = new Rect(0, 0, 320, 300);
        /// <summary>
        /// Pivot (1,0) anchors at the lower-right corner, so the 320 by 300 area extends left and
        /// up from that corner.
        /// </summary>
        public static readonly Vector2 PlayButtonPivot = new Vector2(1, 0);
        public static readonly Rect EnergyDiscountButtonRect = new Rect(0, 0, 230, 230);
        public static readonly Vector2 EnergyDiscountButtonPivot = new Vector2(1, 0);

        public static readonly float SpeechBubbleDelay = 0.5f;

        public static readonly string FunnelTrackingType = "main";
        public static readonly FunnelTrackingStep DialogueBeforeHoFunnelStep = FunnelTrackingStep.JuneMansionDialog_1;
        public static readonly FunnelTrackingStep DialogueAfterHoFunnelStep = FunnelTrackingStep.JuneTalbotDialog_1;
        public static readonly FunnelTrackingStep DialogueWithChairsFunnelStep = FunnelTrackingStep.SecondJuneTalbotDialog_1;

        public static readonly string EstateId = "1";
    }
}
