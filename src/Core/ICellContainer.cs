using UnityEngine;

namespace Alsanor.Adv5.Core
{
    /// <summary>
    /// A cell of a scrolling list, holding the view of one data entry; RectTransform is where the
    /// cell sits in the list.
    /// </summary>
    public interface ICellContainer
    {
        RectTransform RectTransform { get; }
    }
}
