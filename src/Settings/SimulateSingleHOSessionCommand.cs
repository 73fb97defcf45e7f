/*
 * Simulates one hidden object play. Inside a single GameStateService.Save it optionally consumes
 * energy, picks the first unmastered hidden object scene (unlocking scenes when none is left),
 * looks up a score by the scene's star count, grants coins and chest rewards, finishes the scene,
 * and grants a star or mastery box if a star was gained. Afterwards it refreshes the HUD resources
 * and increments the settings simulation counter.
 */
using System.Linq;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.HiddenObject;
using Alsanor.Adv5.Hud;
using Alsanor.Adv5.Services;
using NLog;

namespace Alsanor.Adv5.Settings {
	public class SimulateSingleHOSessionCommand : ICommand {
		private readonly NLog.Log Log = NLog.Log.Logger<SimulateSingleHOSessionCommand>();

		private readonly int[] scoreEstimatesPerStar;
		private readonly bool  deductEnergy;

		[Inject] public InjectionFactory       InjectionFactory       { private get; set; }
		[Inject] public IGameStateService      GameStateService      { private get; set; }
		[Inject] public SceneStateService      SceneStateService      { private get; set; }
		[Inject] public CurrencyStateService   CurrencyStateService   { private get; set; }
		[Inject] public StarBoxStateService    StarBoxStateService    { private get; set; }
		[Inject] public HudViewControllerService HudViewControllerService { private get; set; }
		[Inject] public SettingsController          SettingsController          { private get; set; }
		[Inject] public EnergyStateService     EnergyStateService     { private get; set; }

		public SimulateSingleHOSessionCommand(int[] scoreEstimatesPerStar, bool deductEnergy) {
			this.scoreEstimatesPerStar = scoreEstimatesPerStar;
			this.deductEnergy          = deductEnergy;
		}

		public void Execute() {
			// The HUD and counter are updated only after the Save callback has run.
			GameStateService.Save(() => {
				if(deductEnergy) {
					EnergyStateService.ConsumeEnergyForScene();
					Log.Info($"Spent {EnergyStateService.GetEnergyPerScene()} Energy");
				}

				var scene = GetSceneToPlay();
				// Captured before FinishHiddenObjectScene so a gained star can be detected
				// afterwards.
				var oldStars = scene.Stars;

				Log.Info($"<---- Played Scene {scene.Id}({oldStars} Stars) ---->");

				// The star count before this play picks the estimate, e.g. a scene at 2 stars
				// scores scoreEstimatesPerStar[2]; a count at or past the array length throws
				// IndexOutOfRangeException.
				var score = scoreEstimatesPerStar[scene.Stars];
				Log.Info($"[Score]Earned Score: {score}");

				RewardCoins(score);
				RewardChests();

				SceneStateService.FinishHiddenObjectScene(
					scene,
					score,
					scene.WillFindClue(),
					0
				);

				var newStars      = scene.Stars;
				var earnedNewStar = oldStars != newStars;
				if(earnedNewStar) {
					Log.Info($"[Score]Got new star ({newStars} in total)");
					RewardBox(scene);
				}
			});

			UpdateUI();
		}

		private void RewardCoins(int score) {
			var coins = SceneScoring.CalculateCoins(score);
			CurrencyStateService.AddCurrency(
				new CostConfig {
					CurrencyType = CurrencyType.Coins,
					Amount       = coins
				}
			);

			Log.Info($"[Score]Rewarded {coins}x Coins");
		}

		private void RewardChests() {
			var picker          = InjectionFactory.Create<SceneChestPicker>();
			var rewardControllerFactory = InjectionFactory.Create<RewardControllerFactory>();
			var chests          = picker.Pick();
			// Each picked chest's reward gets a controller, and every controller is claimed at
			// once.
			var rewardControllers = rewardControllerFactory.Create(
				chests.Select(chest => chest.Reward)
			);

			foreach(var rewardController in rewardControllers) {
				rewardController.Claim();
				Log.Info($"[Chest]Claimed {rewardController.Amount}x {rewardController.Id}");
			}
		}

		private void RewardBox(SceneState scene) {
			// The box type is decided after finishing, so a play that masters the scene gives a
			// mastery box.
			var boxType = scene.IsMastered() ? BoxType.MasteryBox : BoxType.StarBox;
			StarBoxStateService.Add(boxType, 1);
			Log.Info($"[Box]Claimed Starbox: {boxType}");
		}

		private SceneState GetSceneToPlay() {
			// First scene in Scenes order that is a hidden object scene and not yet mastered.
			var unfinishedScene = SceneStateService.Scenes
			                                       .FirstOrDefault(
				                                       scene =>
					                                       scene.Config.IsHiddenObjectScene
					                                       && !scene.IsMastered()
			                                       );
			// With every hidden object scene mastered, one scene may be unlocked and a trailing
			// adventure scene finished, then the last hidden object scene in the list is replayed.
			if(unfinishedScene == null) {
				TryUnlockScene();
				TryFinishAdventureScene();
				unfinishedScene = SceneStateService.Scenes
				                                   .LastOrDefault(
					                                   scene => scene.Config.IsHiddenObjectScene
				                                   );
			}

			return unfinishedScene;
		}

		private void TryFinishAdventureScene() {
			var lastScene = SceneStateService.Scenes.LastOrDefault();
			// Only acts when the last scene in the list is an adventure scene; finishing it may
			// make another scene unlockable, so unlocking is tried again.
			if(lastScene != null && lastScene.Config.IsAdventureScene()) {
				SceneStateService.FinishAdventureScene(lastScene.Id);
				TryUnlockScene();
			}
		}

		private void TryUnlockScene() {
			var sceneToUnlock = SceneStateService.GetSceneToUnlock();
			// A null result means there is nothing to unlock, so nothing changes.
			if(sceneToUnlock != null) {
				SceneStateService.Unlock(sceneToUnlock);
			}
		}

		private void UpdateUI() {
			HudViewControllerService.UpdateAllResources();
			// Counts simulated plays on SettingsController.
			SettingsController.IncrementSimulatedHOGameplaysCounter();
		}
	}
}
