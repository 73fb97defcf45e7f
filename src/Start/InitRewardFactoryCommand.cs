/*
 * Instantiates two SpriteLibrary prefabs, one for rewards and one for materials. Each instance is
 * wrapped in a SpriteLibraryController, and both controllers go to RewardControllerFactory.Init.
 */
using UnityEngine;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Services;

namespace Alsanor.Adv5.Start
{
	public class InitRewardFactoryCommand : ICommand
	{
		private readonly SpriteLibrary rewardsSpritePrefab;
		private readonly SpriteLibrary materialsSpritePrefab;

		public InitRewardFactoryCommand(SpriteLibrary rewardsSpritePrefab, SpriteLibrary materialsSpritePrefab)
		{
			this.rewardsSpritePrefab = rewardsSpritePrefab;
			this.materialsSpritePrefab = materialsSpritePrefab;
		}

		[Inject]
		public RewardControllerFactory RewardControllerFactory { private get; set; }

		[Inject]
		public IErrorAnalyticsService ErrorAnalyticsService { private get; set; }

		public void Execute()
		{
			ErrorAnalyticsService.AddBreadcrumb("init reward factory");
			// No existing object is looked up first, so each Execute creates two new instances.
			var rewardLibraryComponent = Object.Instantiate(rewardsSpritePrefab);
			var rewardsSpriteLibrary = new SpriteLibraryController(rewardLibraryComponent);

			var materialLibraryComponent = Object.Instantiate(materialsSpritePrefab);
			var materialsSpriteLibrary = new SpriteLibraryController(materialLibraryComponent);

			// Argument order is rewards first and materials second. Swapping the two would hand
			// the factory the wrong sprite sets.
			RewardControllerFactory.Init(rewardsSpriteLibrary, materialsSpriteLibrary);
		}
	}
}
