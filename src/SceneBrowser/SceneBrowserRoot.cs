/*
 * Holds the inspector-assigned views that SceneBrowserController reaches through SceneRoot. The
 * discount container is toggled as a whole while the button inside carries the click. GetSubScenes
 * names three root types: doober UI, HUD and the discount popup.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Services;
using Alsanor.Adv5.Hud;
using System.Collections.Generic;
using Alsanor.Adv5.Tutorial;

namespace Alsanor.Adv5.SceneBrowser
{
	public class SceneBrowserRoot : FullScreenPopupSceneRoot<SceneBrowserRoot, SceneBrowserController>
	{
		public Button CloseButton;
		public SceneBrowserListView Cards;
		public ChapterSelectionView ChapterSelectionView;
		public EnergyCostView EnergyCostView;

		public ScrollRect ScrollRect;
		public TravelRequirementsView TravelView;

		public GameObject EnergyDiscountButtonContainer;
		public Button EnergyDiscountButton;

		public override Type[] GetSubScenes()
		{
			return new List <Type> () {
				typeof(DooberUIRoot),
				typeof(HudRoot),
				typeof(EnergyDiscountPopupRoot)
			}.ToArray();
		}
	}
}
