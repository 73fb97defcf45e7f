/*
 * Brings a loaded game state up to the current schema by running, in list order, every migration
 * it has not yet received. MetaState.MigrationVersion holds the index of the next migration to
 * run, and after a pass it is set to the list length. A state whose version is higher than the
 * list length is left untouched.
 */
using System.Collections.Generic;
using strange.extensions.injector.api;
using Alsanor.Adv5.Core;

namespace Alsanor.Adv5.Services
{
	public class MigrateGameStateCommand : ICommand
	{
		private readonly GameState gameState;
		[Inject]
		public IInjector Injector { private get; set; }
		[Inject]
		public IGameStateService GameStateService { private get; set; }
		[Inject]
		public IErrorAnalyticsService ErrorAnalyticsService { private get; set; }
		/// <summary>
		/// Order is the contract, because a stored version counts positions in this list; new
		/// migrations belong at the end, since inserting one earlier would shift indices and rerun
		/// or skip steps.
		/// </summary>
		private readonly List<IMigration> migrations = new List<IMigration>
		{
			new MigrateInitialPhotobookState(),
			new MigrateInitialSubregionIsoItemState(),
			new MigrateLandmarkLighthouseState(),
			new MigrateInitialEnergyDiscountState(),
			new MigrateInitialFacebookState(),
			new MigrateScenesStateForBetterCompression()
		};

		public MigrateGameStateCommand(GameState gameState)
		{
			this.gameState = gameState;
		}

		public int TotalMigrationSteps()
		{
			return migrations.Count;
		}

		public void Execute()
		{
			// older clients cannot downgrade game states(possibly that we updated and go back in time)
			if (gameState.MetaState.MigrationVersion > migrations.Count)
			{
				return;
			}
			
			Migrate();
			UpdateMigrationVersion();
		}

		private void Migrate()
		{
			GameStateService.ManipulateGameState(() =>
			{
				for (int i = gameState.MetaState.MigrationVersion; i < migrations.Count; i++)
				{
					var migration = migrations[i];
					
					// Each migration receives its dependencies just before it runs, because the
					// instances are created with new and not by the injector.
					Injector.Inject(migration);
					ErrorAnalyticsService.AddBreadcrumb(string.Format("migrate using: {0}", migration.GetType()));

					migration.Migrate(gameState);
				}
			});
		}

		private void UpdateMigrationVersion()
		{
			gameState.MetaState.MigrationVersion = migrations.Count;
		}
		
		public void ReplaceWithMockMigrations(List<IMigration> mockMigrations)
		{
		}
	}
}
