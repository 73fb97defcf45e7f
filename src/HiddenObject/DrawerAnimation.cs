/*
 * Builds a sequence that opens the drawer with the chest hidden and waits showObjectDelay. It then
 * shows the chest with the sprite for its config, waits stayOpenTime and closes the drawer. Each
 * step is a callback into the drawer view, so the sequence tweens nothing itself and its timing
 * comes only from the two intervals. SpawnChestAnimation nests it and passes its move duration as
 * the delay.
 */
using DG.Tweening;
using Alsanor.Adv5.Services;

namespace Alsanor.Adv5.HiddenObject
{
    public class DrawerAnimation
    {
        private bool showChest;
        private float showObjectDelay;
        private float stayOpenTime;
        private SceneChestConfig chestConfig;

        public DrawerAnimation(SceneChestConfig chestConfig, float showObjectDelay, float stayOpenTime)
        {
            this.chestConfig = chestConfig;
            this.showObjectDelay = showObjectDelay;
            this.stayOpenTime = stayOpenTime;
        }

        [Inject]
        public DrawerViewContoller DrawerViewContoller { get; set; }

        [Inject]
        public ChestsSpriteLibraryController ChestsSpriteLibraryController { private get; set; }
        
        public Tween CreateTween()
        {
            var sequence = DOTween.Sequence();

            sequence.AppendCallback(() =>
            {
                // The chest is hidden before the drawer opens, so the drawer first appears empty.
                DrawerViewContoller.SetChestActive(false);
                DrawerViewContoller.SetOpen(true);
            });

            sequence.AppendInterval(showObjectDelay);

            sequence.AppendCallback(() =>
            {
                // The sprite is set before the chest is activated, so the previous sprite never
                // shows.
                DrawerViewContoller.SetChestSprite(ChestsSpriteLibraryController.GetSprite(chestConfig));
                DrawerViewContoller.SetChestActive(true);
            });

            sequence.AppendInterval(stayOpenTime);

            sequence.AppendCallback(() =>
            {
                DrawerViewContoller.SetOpen(false);
            });

            return sequence;
        }
    }
}
