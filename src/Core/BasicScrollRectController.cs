/*
 * Answers IScrollRectController by reading live values from a ScrollRect, its viewport and its
 * content's children each time, with no cell state kept. Velocity, pivot position and size are all
 * horizontal.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Alsanor.Adv5.Core
{
    /// <summary>
    /// Scroll rect information for a list whose cells are plain children of the content, so that
    /// snapping works for lists that manage their own cells.
    /// </summary>
    public class BasicScrollRectController : IScrollRectController
    {
        /// <summary>
        /// A reused buffer, so the corners are not allocated on every read.
        /// </summary>
        private readonly Vector3[] corners = new Vector3[4];

        public BasicScrollRectController(ScrollRect scrollRect)
        {
            ScrollRect = scrollRect;
        }

        public ScrollRect ScrollRect { get; private set; }

        public RectTransform ViewPort
        {
            // Without a viewport, the scroll rect's own transform is the visible area.
            get { return ScrollRect.viewport != null ? ScrollRect.viewport : (RectTransform) ScrollRect.transform; }
        }

        public RectTransform Content
        {
            get { return ScrollRect.content; }
        }

        public int CellCount
        {
            // Counts inactive children too, unlike GetActiveCells.
            get { return Content.childCount; }
        }

        public bool Enabled
        {
            get { return ScrollRect.enabled; }
        }

        public float Velocity
        {
            get { return ScrollRect.velocity.x; }
        }

        public float ViewPortPivotPosition
        {
            get
            {
                ViewPort.GetWorldCorners(corners);
                // GetWorldCorners fills bottom-left, top-left, top-right, bottom-right, so [0] and
                // [2] are opposite corners. Corners at x 100 and 500 give 300.
                return (corners[0].x + corners[2].x) * 0.5f;
            }
        }

        public float ViewPortSize
        {
            get { return ViewPort.rect.width; }
        }

        public IEnumerable<ICellContainer> GetActiveCells()
        {
            var cells = new List<ICellContainer>();
            for (int i = 0; i < Content.childCount; i++)
            {
                var child = Content.GetChild(i) as RectTransform;
                // Index is the child index, so inactive children leave gaps. With children 0, 1
                // and 2, where 1 is inactive, the cells have indices 0 and 2.
                if (child != null && child.gameObject.activeSelf)
                {
                    cells.Add(new ChildCell(i, child));
                }
            }

            // A new list is built on every call.
            return cells;
        }

        private class ChildCell : ICellContainer
        {
            public ChildCell(int index, RectTransform rectTransform)
            {
                Index = index;
                RectTransform = rectTransform;
            }

            public int Index { get; private set; }

            public RectTransform RectTransform { get; private set; }
        }
    }
}
