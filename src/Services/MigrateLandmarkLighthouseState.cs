/*
 * Migration that adds the landmark item with id "50" to a state that lacks it. The flower amount
 * comes from the injected config service, based on the current maximum flowers and item list; it
 * becomes the landmark's base flowers and is added to the player's maximum. The landmark tutorial
 * is also marked unseen so it plays again.
 */
using System.Linq;
using strange.extensions.injector.api;
using Alsanor.Adv5.Core;

namespace Alsanor.Adv5.Services
{
    public class MigrateLandmarkLighthouseState : IMigration
    {
        private const string LandmarkId = "50";
        
        [Inject]
        public LandmarkMigrationConfigService LandmarkMigrationConfigService { private get; set; }

        public void Migrate(GameState gameState)
        {
            // An existing item with id "50" skips the whole migration, so running it again changes
            // nothing.
            if (!ContainsLandmark(gameState))
            {
                // This runs before the landmark is added and before MaxFlowers is raised, so the
                // service sees the state as it was.
                var flowers = LandmarkMigrationConfigService.FlowersToAdd(gameState.UserState.FlowerState.MaxFlowers, gameState.UserState.IsoItemState);
                AddLandmark(gameState, flowers);
                gameState.UserState.Tutorial.HasSeenLandmarkTutorial = false;
                UpdateMaxFlowers(gameState, flowers);
            }
        }

        private void AddLandmark(GameState gameState, int flowers)
        {
            var landmark = new IsoItemState
            {
                Id = LandmarkId,
                Level = 1,
                Origin = new IntVector(33, 51),
                BaseFlowers = flowers
            };
            
           gameState.UserState.IsoItemState.Add(landmark); 
        }

        private void UpdateMaxFlowers(GameState gameState, int flowers)
        {
            // Example: a maximum of 100 with 20 flowers returned becomes 120, matching the 20 base
            // flowers on the new landmark.
            gameState.UserState.FlowerState.MaxFlowers += flowers;
        }

        private bool ContainsLandmark(GameState gameState)
        {
            System.Collections.Generic.List<IsoItemState> isoItemStates = gameState.UserState.IsoItemState;
            return isoItemStates.Any(item => item.Id == LandmarkId);
        }
    }
}
