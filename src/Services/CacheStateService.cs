using System.Collections.Generic;
using System.Linq;

namespace Alsanor.Adv5.Services
{
	public class CacheStateService
	{
		private CacheState cache;

		public void Init(CacheState cacheState)
		{
			cache = cacheState;
		}

		/// <summary>
		/// An item is counted once, however often its unlock is reported.
		/// </summary>
		public void AddUnlockedIsoItem(string isoItemId)
		{
			if (!cache.UnlockedIsoItems.Contains(isoItemId))
			{
				cache.UnlockedIsoItems.Add(isoItemId);
			}
		}

		public int GetUnlockedIsoItemsCount()
		{
			return cache.UnlockedIsoItems.Count;
		}

		/// <summary>
		/// The items unlocked since the shop last showed them.
		/// </summary>
		public List<string> GetUnlockedIsoItems()
		{
			return cache.UnlockedIsoItems.ToList();
		}

		public void ClearUnlockedIsoItems()
		{
			cache.UnlockedIsoItems.Clear();
		}

		public void ClueFound()
		{
			cache.UnseenClues++;
		}

		public int UnseenClues()
		{
			return cache.UnseenClues;
		}

		public void SceneFinished()
		{
			cache.ScenesPlayed++;
		}

		public int TotalScenesPlayed()
		{
			return cache.ScenesPlayed;
		}

		/// <summary>
		/// The clues found count as seen once the scene browser has shown them.
		/// </summary>
		public void ClearUnseenClues()
		{
			cache.UnseenClues = 0;
		}
	}
}
