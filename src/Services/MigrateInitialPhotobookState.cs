/*
 * Migration that gives an untouched photobook a starting photo and makes the photobook tutorial
 * show again. A state that has any photo id, completed photo, puzzle or collected card keeps its
 * values.
 */
using System.Linq;
using Alsanor.Adv5.Core;

namespace Alsanor.Adv5.Services
{
    public class MigrateInitialPhotobookState : IMigration
    {	
        public void Migrate(GameState gameState)
        {
            PhotobookState state = gameState.UserState.PhotobookState;
            if (IsStateEmpty(state))
            {
                state.CurrentPhotoId = "virginia_1";
                gameState.UserState.Tutorial.HasSeenPhotobookTutorial = false;
            }
        }

        private bool IsStateEmpty(PhotobookState state)
        {
            // All four checks must hold; for example one collected card with everything else empty
            // already counts as started.
            return state.CurrentPhotoId.IsNullOrEmpty() 
                   && !state.CompletedPhotos.Any() 
                   && !state.Puzzles.Any() 
                   && state.CollectedCards == 0;
        }
    }
}
