/*
 * Keeps two lookups from item state and from item view to the same view controller, so either side
 * can find it. Add and Remove change both maps together, and Dispose disposes every controller
 * before clearing both maps.
 */
using System;
using System.Collections.Generic;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Services;

namespace Alsanor.Adv5.Island
{
	public class IsoItemViewControllerService : IDisposable
	{
		private readonly Dictionary<IsoItemState, IsoItemViewController> isoItemStateViewMapping =
			new Dictionary<IsoItemState, IsoItemViewController>();

		private readonly Dictionary<IsoItemView, IsoItemViewController> isoItemViewControllerMapping =
			new Dictionary<IsoItemView, IsoItemViewController>();

		public void Dispose()
		{
			foreach (var viewController in isoItemStateViewMapping.Values)
			{
				viewController.Dispose();
			}

			isoItemStateViewMapping.Clear();
			isoItemViewControllerMapping.Clear();
		}

		public IsoItemViewController GetViewController(IsoItemState isoItem)
		{
			IsoItemViewController result;
			return isoItemStateViewMapping.TryGetValue(isoItem, out result) ? result : null;
		}

		public IsoItemViewController GetViewController(IsoItemView view)
		{
			IsoItemViewController result;
			return isoItemViewControllerMapping.TryGetValue(view, out result) ? result : null;
		}

		/// <summary>
		/// Dictionary.Add throws when the state or view is already registered.
		/// </summary>
		public void Add(IsoItemState isoItem, IsoItemViewController isoItemViewController)
		{
			isoItemStateViewMapping.Add(isoItem, isoItemViewController);
			isoItemViewControllerMapping.Add(isoItemViewController.View, isoItemViewController);
		}

		public void Remove(IsoItemState isoItem)
		{
			var viewController = GetViewController(isoItem);
			// The view is read from the controller before Dispose destroys it.
			isoItemViewControllerMapping.Remove(viewController.View);
			viewController.Dispose();
			isoItemStateViewMapping.Remove(isoItem);
		}
	}
}
