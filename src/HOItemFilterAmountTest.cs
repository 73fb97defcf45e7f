/*
 * On scene start, builds the item filter from the objects under Scene_Root, waits for its
 * CurrentItems(true) coroutine and logs the name of each returned item.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Alsanor.Adv5.HiddenObject;
using Alsanor.Coroutines;

public class HOItemFilterAmountTest : HOItemFilterTest
{
	public ItemAmountAtDifficulty[] ExpectedItemAmountAtDifficulty;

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
