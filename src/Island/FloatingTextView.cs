/*
 * Scene settings for floating text: the label prefab cloned for each spawn, one color per resource
 * type, and a serializable map from item size to offset.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Alsanor.Adv5.Core;

namespace Alsanor.Adv5.Island
{
	public class FloatingTextView : MonoBehaviour
	{
		[Serializable]
		public class IntToVectorDict : SerializableDictionary<int, Vector3> {
			
		}

		public FloatingTextItem TextPrefab;
		[Header("Color definition:")]
		public Color CoinColor;
		public Color DiamondColor;
		public Color EnergyColor;
		public Color FlowerColor;
		public Color CompassColor;
		public Color SeasonalColor;
		[Header("Offset:")]
		public IntToVectorDict SizeToOffsetMap;
	}
}
