/*
 * Base component for item filter scene tests: it builds a HiddenObjectItemFilter from the scene
 * and from item amounts set in the inspector, and logs the filter's output.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.HiddenObject;
using Alsanor.Adv5.Services;
using Alsanor.Foundation.Json;

public class HOItemFilterTest : MonoBehaviour
{
	[System.Serializable]
	public struct ItemAmountAtDifficulty
	{
		public int difficulty;
		public int amount;
	}

	public List<ItemAmountAtDifficulty> ItemAmountAtDifficultyList;

	/// <summary>
	/// Needs a GameObject named Scene_Root in the loaded scene, because Find returns null without
	/// it and the next call then throws. GetComponentsInChildren skips inactive children by
	/// default, so only active scene and blocker items are collected.
	/// </summary>
	protected HiddenObjectItemFilter CreateMockHiddenObjectItemFilter()
	{
		Assert.StartWrite();
		var sceneState = new SceneState();
		Assert.FinishWrite();

		var root = GameObject.Find("Scene_Root");

		return new HiddenObjectItemFilter(root.GetComponentsInChildren<HiddenObjectSceneItem>().ToList(),
			root.GetComponentsInChildren<HiddenObjectBlockerItem>().ToList(), sceneState,
			CreateMockSceneDifficultyConfig());
	}

	protected SceneDifficultyConfig CreateMockSceneDifficultyConfig()
	{
		var config = new SceneDifficultyConfig();
		config.Difficulty = new SceneDifficultyConfig.DifficultyConfig();
		config.Difficulty.ItemAmountAtDifficulty = new Dictionary<int, int>();
		foreach (var item in ItemAmountAtDifficultyList)
		{
			// A difficulty listed twice makes Add throw; the entries {1,5} and {2,8} give the map
			// 1→5, 2→8.
			config.Difficulty.ItemAmountAtDifficulty.Add(item.difficulty, item.amount);
		}

		return config;
	}

	protected void OutputItems(List<HiddenObjectSceneItem> items)
	{
		Debug.Log("output: ");
		foreach (var item in items)
		{
			Debug.Log("> " + item.name);
		}
	}
}
