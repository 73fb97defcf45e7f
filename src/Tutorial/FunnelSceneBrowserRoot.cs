/*
 * Scene root for the scene browser tutorial: the ordered bubble panels, the fullscreen click
 * listener and the dimming background image.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Alsanor.Adv5.Core;

namespace Alsanor.Adv5.Tutorial
{   
	public class FunnelSceneBrowserRoot : SceneRoot<FunnelSceneBrowserRoot, FunnelSceneBrowserController> 
	{
		public List<FunnelSceneBrowserPanel> Speechbubbles;

		public PointerListener FullscreenClickListener;
		public Image BGImage;
	}
}
