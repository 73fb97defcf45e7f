/*
 * Applies a stored time-travel offset to the scheduler at startup and counts down how many
 * sessions the offset lasts. All of this runs inside a callback passed to GameStateService.Save,
 * and nothing happens when TimeTravelState is null.
 */
using System;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Services;

namespace Alsanor.Adv5.Start
{
	public class TimeTravelCommand : ICommand
	{
		private readonly GameState gameState;
		private TimeTravelState travelState;

		public TimeTravelCommand(GameState gameState)
		{
			this.gameState = gameState;
		}

		[Inject]
		public IScheduler Scheduler { get; set; }

		[Inject]
		public IGameStateService GameStateService { get; set; }

		public void Execute()
		{
			travelState = gameState.UserState.TimeTravelState;
			if (travelState != null)
			{
				GameStateService.Save(() =>
				{
					// A target date takes priority. It becomes a delta from the scheduler's
					// current time and is then cleared, so later sessions reuse the delta.
					if (travelState.TargetDate != DateTime.MinValue)
					{
						ConvertTargetDateToDeltaTime();
					}
					if (travelState.DeltaTime != 0)
					{
						ReInitializeSchedulerWithDeltaTime();
					}

					// Each session uses up one count. With SessionCount 1 the count drops to 0 and
					// the state resets, so this session is shifted and the next is not.
					travelState.SessionCount -= 1;

					if (travelState.SessionCount <= 0)
					{
						ResetTravelState();
					}
				});
			}
		}

		private void ConvertTargetDateToDeltaTime()
		{
			var currentDate = Scheduler.UtcNow;
			// Whole seconds only, since the cast drops any fraction. A target two hours ahead
			// gives DeltaTime 7200.
			travelState.DeltaTime = (int) (travelState.TargetDate - currentDate).TotalSeconds;
			travelState.TargetDate = DateTime.MinValue;
		}

		private void ReInitializeSchedulerWithDeltaTime()
		{
			var currentDate = Scheduler.UtcNow;
			// Re-initializes the scheduler at now plus the delta, which shifts its time base. The
			// applied delta is then copied to CurrentDeltaTime.
			Scheduler.Init(currentDate.AddSeconds(travelState.DeltaTime));
			travelState.IsTravellingInTime = true;
			travelState.CurrentDeltaTime = travelState.DeltaTime;
		}

		/// <summary>
		/// Clears the delta, the target date and the count, but leaves IsTravellingInTime and
		/// CurrentDeltaTime as set for this session.
		/// </summary>
		private void ResetTravelState()
		{
			travelState.DeltaTime = 0;
			travelState.TargetDate = DateTime.MinValue;
			travelState.SessionCount = 0;
		}
	}
}
