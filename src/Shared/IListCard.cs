using UnityEngine;

namespace Alsanor.Adv5.Shared
{
    /// <summary>
    /// A card of a scroll list that can be faded and scaled in and out as a group.
    /// </summary>
    public interface IListCard
    {
        CanvasGroup CanvasGroup { get; }
        HorizontalCellViewScaler Scaler { get; }
    }
}
