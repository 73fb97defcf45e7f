/*
 * Hides the island side UI and loads the star box popup additively, then initializes its
 * controller with the origin RectTransform, which may be null.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Alsanor.Adv5.Core;

namespace Alsanor.Adv5.Island
{
	public class OpenStarBoxPopupCommand : ICommand
	{
		[Inject] public SceneLoader SceneLoader { private get; set; }
		[Inject] public IslandUIController IslandUIController { get; set; }
		[Inject] public PopupLoader PopupLoader { private get; set; }
		
		private readonly RectTransform origin;

		/// <summary>
		/// Without an origin, Init receives null.
		/// </summary>
		public OpenStarBoxPopupCommand() : this(null)
		{
		}

		public OpenStarBoxPopupCommand(RectTransform origin)
		{
			this.origin = origin;
		}

		public void Execute()
		{
			IslandUIController.HideSideUI();
			PopupLoader.Load<StarboxPopupRoot, StarboxPopupController>(LoadSceneMode.Additive, true,
				controller => controller.Init(origin));
		}
	}
}
