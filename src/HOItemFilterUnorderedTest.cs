/*
 * On scene start, builds the item filter from the scene, awaits CurrentItems(true) and logs the
 * name of each returned item.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Alsanor.Adv5.HiddenObject;
using Alsanor.Coroutines;

public class HOItemFilterUnorderedTest : HOItemFilterTest
{
	public List<string> ExpectedItemList;

	private IEnumerator Start()
	{
		var ho = CreateMockHiddenObjectItemFilter();
		yield return ho.CurrentItems(true).StartAndAwait()
		               .OnComplete(items =>
		               {
			               OutputItems(items);
		               });
	}
}
