/*
 * Spreads a GameState given at construction across the state services. MetaStateService gets
 * MetaState, and each of the eighteen other services gets its own member of UserState. Execute
 * records a breadcrumb and then calls each Init in turn, with no return values or checks between
 * calls.
 */
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Services;

namespace Alsanor.Adv5.Start
{
	public class InitStateServicesCommand : ICommand
	{
		/// <summary>
		/// Passed in by whoever constructs the command rather than injected.
		/// </summary>
		private readonly GameState gameState;

		public InitStateServicesCommand(GameState gameState)
		{
			this.gameState = gameState;
		}

		[Inject]
		public CurrencyStateService CurrencyStateService { get; set; }

		[Inject]
		public IsoItemStateService IsoItemStateService { get; set; }

		[Inject]
		public MaterialStateService MaterialStateService { get; set; }

		[Inject]
		public SceneStateService SceneStateService { get; set; }

		[Inject]
		public EnergyStateService EnergyStateService { get; set; }

		[Inject]
		public FlowerStateService FlowerStateService { get; set; }

		[Inject]
		public StarBoxStateService StarBoxStateService { get; set; }

		[Inject]
		public SeasonalStateService SeasonalStateService { get; set; }

		[Inject]
		public InventoryStateService InventoryStateService { get; set; }

		/// <summary>
		/// The property is named UserStateCacheService but holds a CacheStateService, and it
		/// receives UserState.Cache.
		/// </summary>
		[Inject]
		public CacheStateService UserStateCacheService { get; set; }

		[Inject]
		public TutorialStateService TutorialStateService { get; set; }

		[Inject]
		public PaymentStateService PaymentStateService { get; set; }

		[Inject]
		public SettingsStateService SettingsStateService { get; set; }

		[Inject]
		public IErrorAnalyticsService ErrorAnalyticsService { get; set; }

		[Inject]
		public SaleStateService SaleStateService { private get; set; }

		[Inject]
		public PhotobookStateService PhotobookStateService { private get; set; }

		[Inject]
		public ClientUpdateStateService ClientUpdateStateService { private get; set; }

		[Inject]
		public TimeTravelStateService TimeTravelStateService { private get; set; }

		[Inject]
		public SocialStateService SocialStateService { private get; set; }

		[Inject]
		public MetaStateService MetaStateService { private get; set; }

		public void Execute()
		{
			ErrorAnalyticsService.AddBreadcrumb("init game state");

			// MetaState is the only part not taken from UserState. If UserState is null, the next
			// line throws after MetaStateService is already initialized.
			MetaStateService.Init(gameState.MetaState);
			// Each call below passes one UserState member to the service with the matching name.
			// An exception in any Init leaves all later services uninitialized.
			CurrencyStateService.Init(gameState.UserState.CurrencyState);
			IsoItemStateService.Init(gameState.UserState.IsoItemState);
			MaterialStateService.Init(gameState.UserState.MaterialState);
			SceneStateService.Init(gameState.UserState.SceneState);
			EnergyStateService.Init(gameState.UserState.EnergyState);
			FlowerStateService.Init(gameState.UserState.FlowerState);
			StarBoxStateService.Init(gameState.UserState.StarBoxState);
			SeasonalStateService.Init(gameState.UserState.SeasonalState);
			InventoryStateService.Init(gameState.UserState.Inventory);
			UserStateCacheService.Init(gameState.UserState.Cache);
			TutorialStateService.Init(gameState.UserState.Tutorial);
			PaymentStateService.Init(gameState.UserState.Payment);
			SettingsStateService.Init(gameState.UserState.Settings);
			SaleStateService.Init(gameState.UserState.SalesState);
			PhotobookStateService.Init(gameState.UserState.PhotobookState);
			ClientUpdateStateService.Init(gameState.UserState.ClientUpdateState);
			TimeTravelStateService.Init(gameState.UserState.TimeTravelState);
			SocialStateService.Init(gameState.UserState.SocialState);
		}
	}
}
