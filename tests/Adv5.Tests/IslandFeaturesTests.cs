using System;
using System.Collections.Generic;
using System.Linq;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Island;
using Alsanor.Adv5.Puzzle;
using Alsanor.Adv5.Services;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;
using Assert = Xunit.Assert;

namespace Adv5.Tests
{
    public class IslandFeaturesTests : IslandTestBase
    {
        [Fact]
        public void PhotobookPuzzleOfACollectedPhotoIsSolvedAndItsEnergyRewardClaimed()
        {
            Game.BootReturningPlayer();
            var photobook = Game.Get<PhotobookStateService>();
            var photo = Game.Get<PhotobookConfigService>().GetConfig("virginia_1");
            Game.Get<IGameStateService>().Save(() =>
            {
                for (int i = 0; i < photo.CardsRequired; i++)
                {
                    photobook.IncreaseCards(photo);
                }

                Game.Get<TutorialStateService>().SetHasSeenPhotobookTutorial();
            });
            Game.Get<IslandUIController>().UpdatePhotobookButton();
            Game.Click(Game.Find<IslandUIRoot>().JournalButton.Button);

            // The book opens on the photo whose puzzle waits; the button shows once the photo has loaded.
            var page = Game.Await<PhotobookRoot>(10f).DetailPage;
            Game.Until(() => page.PuzzleView.PuzzleBoard.GetComponentsInChildren<PuzzlePieceView>().Length == 9
                && page.StartPuzzleButton.gameObject.activeInHierarchy, 10f, "puzzle ready");
            Game.Click(page.StartPuzzleButton);
            EngineLoop.Run(1f);

            // Each piece is dragged beside the first piece, where the cut puts it.
            var receiver = page.PuzzleView.TouchInteractionReceiver;
            var pieces = page.PuzzleView.PuzzleBoard.GetComponentsInChildren<PuzzlePieceView>().ToDictionary(view => view.name);
            Vector2 first = pieces["piece_0"].transform.position;
            for (int id = 1; id < 9; id++)
            {
                Vector2 at = pieces["piece_" + id].transform.position;
                receiver.OnBeginDrag(Pointer(at));
                receiver.OnDrag(Pointer(first + new Vector2(100f * (id % 3), -100f * (id / 3))));
                receiver.OnEndDrag(Pointer(first + new Vector2(100f * (id % 3), -100f * (id / 3))));
            }

            Assert.True(photobook.IsPuzzleCompleted("virginia_1"));
            Assert.Equal(200, Game.Get<EnergyStateService>().EnergyState.CurrentEnergy);
            Game.Until(() => page.PuzzleView.RewardViewCanvas.gameObject.activeInHierarchy, 5f, "reward shown");
            Game.Click(page.PuzzleView.ClaimRewardButton);
            Assert.False(page.PuzzleView.RewardViewCanvas.gameObject.activeInHierarchy);
            Assert.True(page.PhotoName.gameObject.activeInHierarchy);
        }

        private static PointerEventData Pointer(Vector2 position)
        {
            return new PointerEventData(EventSystem.current) { position = position };
        }
    }
}
