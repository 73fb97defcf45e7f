/*
 * Maps funnel step enum values to a tracking description and a step number, using the enum's
 * integer value as an index into a fixed table of 57 pairs. GetStepByIndex only adds to the enum's
 * integer value and never reads the table.
 */
using System.Collections.Generic;
namespace Alsanor.Adv5.Services
{
	public static class FunnelTrackingStepExtensions
	{
		/// <summary>
		/// Returns the number stored in the table, not the index: index 0 gives 10, and index 21
		/// (eor_animation_skip) gives 215.
		/// </summary>
		public static int GetStepNumber(this FunnelTrackingStep step)
		{
			return FunnelStepsData[(int)step].Value;
		}

		/// <summary>
		/// Index 0 gives game_started. Here and in GetStepNumber, a value outside 0–56 throws
		/// IndexOutOfRangeException.
		/// </summary>
		public static string GetStepDescription(this FunnelTrackingStep step)
		{
			return FunnelStepsData[(int)step].Key;
		}

		/// <summary>
		/// Adds the offset to the enum's integer value, so value 3 with index 2 gives value 5.
		/// Nothing checks the range, and C# allows a cast to an undefined value, so going too far
		/// only fails at a later table lookup.
		/// </summary>
		public static FunnelTrackingStep GetStepByIndex(this FunnelTrackingStep step, int index)
		{
			return (FunnelTrackingStep)((int)step + index);
		}

		/// <summary>
		/// The lookups depend on row order, so inserting a row moves every later step to a new
		/// index. The numbers rise by 10 up to 410, include in-between values 215 and 411–413, and
		/// then rise by 20 or 40, so a step number cannot be worked out from its index.
		/// </summary>
		private static KeyValuePair<string, int>[] FunnelStepsData = new[] {
			new KeyValuePair<string, int>("game_started", 10), //10
			new KeyValuePair<string, int>("end_loading_screen", 20), //20
			new KeyValuePair<string, int>("start_video", 30), //30

			new KeyValuePair<string, int>("end_video", 40), //40
			new KeyValuePair<string, int>("june_intro_dialog_1", 50), //50
			new KeyValuePair<string, int>("june_intro_dialog_2", 60), //60

			new KeyValuePair<string, int>("june_intro_dialog_3", 70), //70
			new KeyValuePair<string, int>("june_intro_dialog_4", 80), //80
			new KeyValuePair<string, int>("june_intro_dialog_5", 90), //90

			new KeyValuePair<string, int>("start_loading_screen_2", 100), //100
			new KeyValuePair<string, int>("end_loading_screen_2", 110), //110
			new KeyValuePair<string, int>("june_mansion_dialog_1", 120), //120

			new KeyValuePair<string, int>("june_mansion_dialog_2", 130), //130
			new KeyValuePair<string, int>("first_ho_scene_start", 140), //140
			new KeyValuePair<string, int>("first_ho_scene_end", 150), //150

			new KeyValuePair<string, int>("first_clue", 160), //160
			new KeyValuePair<string, int>("june_talbot_dialog_1", 170), //170
			new KeyValuePair<string, int>("june_talbot_dialog_2", 180), //180

			new KeyValuePair<string, int>("june_talbot_dialog_3", 190), //190
			new KeyValuePair<string, int>("june_talbot_dialog_4", 200), //200
			new KeyValuePair<string, int>("eor_animation_start", 210), //210

			new KeyValuePair<string, int>("eor_animation_skip", 215), //215
			new KeyValuePair<string, int>("eor_animation_end", 220), //220
			new KeyValuePair<string, int>("first_star_box", 230), //230

			new KeyValuePair<string, int>("go_to_island", 240), //240
			new KeyValuePair<string, int>("end_loading_screen_3", 250), //250
			new KeyValuePair<string, int>("island_opened", 260), //260

			new KeyValuePair<string, int>("shop_opened", 270), //270
			new KeyValuePair<string, int>("buy_chairs", 280), //280
			new KeyValuePair<string, int>("place_chairs", 290), //290

			new KeyValuePair<string, int>("fade_to_black", 300), //300
			new KeyValuePair<string, int>("second_june_talbot_dialog_1", 310), //310
			new KeyValuePair<string, int>("second_june_talbot_dialog_2", 320), //320

			new KeyValuePair<string, int>("second_june_talbot_dialog_3", 330), //330
			new KeyValuePair<string, int>("second_june_talbot_dialog_4", 340), //340
			new KeyValuePair<string, int>("wait_chairs", 350), //350

			new KeyValuePair<string, int>("finish_chairs", 360), //360
			new KeyValuePair<string, int>("june_level_up", 370), //370
			new KeyValuePair<string, int>("close_level_up_popup", 380), //380

			new KeyValuePair<string, int>("scene_browser_opened", 390), //390
			new KeyValuePair<string, int>("second_ho_scene_end", 400), //400
			new KeyValuePair<string, int>("upgrade_estate_1", 410), //410

			new KeyValuePair<string, int>("upgrade_estate_2_main_screen", 411), //411
			new KeyValuePair<string, int>("upgrade_estate_3_timer", 412), //412
			new KeyValuePair<string, int>("upgrade_estate_4_complete", 413), //413

			new KeyValuePair<string, int>("third_ho_scene_unlock", 420), //420
			new KeyValuePair<string, int>("third_ho_scene_end", 440), //440
			new KeyValuePair<string, int>("fourth_ho_scene_unlock", 460), //460

			new KeyValuePair<string, int>("fourth_ho_scene_end", 480), //480
			new KeyValuePair<string, int>("fifth_ho_scene_unlock", 500), //500
			new KeyValuePair<string, int>("fifth_ho_scene_end", 520), //520

			new KeyValuePair<string, int>("first_adv_scene_unlock", 540), //540
			new KeyValuePair<string, int>("first_adv_scene_end", 560), //560
			new KeyValuePair<string, int>("sixth_ho_scene_unlock", 580), //580

			new KeyValuePair<string, int>("sixth_ho_scene_end", 600), //600
			new KeyValuePair<string, int>("journal_opened", 640), //640
			new KeyValuePair<string, int>("journal_continue", 660) //660
		};
	}
}
