/*
 * Declares read-only access to a ScrollRect, its viewport and content transforms, its cell count
 * and active cells, and its scroll state, including whether it is enabled, its velocity and the
 * viewport's size and pivot position.
 */
using System.Collections;using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Alsanor.Adv5.Core {
    public interface IScrollRectController {
        ScrollRect ScrollRect { get; }
        RectTransform ViewPort { get; }
        RectTransform Content { get; }
        int CellCount { get; }
        IEnumerable<ICellContainer> GetActiveCells();
        bool Enabled { get; }
        float Velocity { get; }
        float ViewPortPivotPosition { get; }
        float ViewPortSize { get; }
    }
}
