/*
 * Plays simulated hidden object sessions, each through SimulateSingleHOSessionCommand, until
 * energy runs short, then logs the count.
 */
using Alsanor.Adv5.Core;
using Alsanor.Adv5.HiddenObject;
using Alsanor.Adv5.Hud;
using Alsanor.Adv5.Services;
using NLog;

namespace Alsanor.Adv5.Settings {
	public class SimulateSessionCommand : ICommand {
		private readonly NLog.Log Log = NLog.Log.Logger<SimulateSessionCommand>();
		private readonly int[] scoreEstimatesPerStar;

		[Inject] public EnergyStateService EnergyStateService { private get; set; }
		[Inject] public InjectionFactory   InjectionFactory   { private get; set; }
	
		public SimulateSessionCommand(int[] scoreEstimatesPerStar) {
			this.scoreEstimatesPerStar = scoreEstimatesPerStar;
		}

		public void Execute() {
			var sessionsPlayed = 0;
		
			// deductEnergy is true, so each pass consumes energy and that ends the loop; with too
			// little energy at the start, 0 sessions are logged.
			while(EnergyStateService.HasEnoughEnergyToPlayScene()) {
				sessionsPlayed++;
				InjectionFactory.Create<SimulateSingleHOSessionCommand>(scoreEstimatesPerStar, true).Execute();
			}
			Log.Info("Sessions played: " + sessionsPlayed);
		}
	}
}
