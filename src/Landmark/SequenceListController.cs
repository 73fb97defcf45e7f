/*
 * Runs a scrolling list of landmark sequence cells, and each cell's data decides whether a dot
 * controller or a level controller shows it. Init maps each controller type to its view prefab.
 * Highlight keeps at most one cell highlighted. The centering and bar methods first clamp the
 * index into the cell range. CompleteBar chains these steps: a snap, a progress increment, a bar
 * animation and, when the sequence is complete, a second snap and the completion.
 */
using System;
using System.Collections;
using Alsanor.Adv5.Core;
using Alsanor.Coroutines;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Alsanor.Adv5.Landmark
{
    public class SequenceListController : ScrollRectController<SequenceState, SequenceController, SequenceView>
    {
        private const float SnapTime = 0.25f;
        /// <summary>
        /// Index of the highlighted cell, or -1 when there is none; Highlight uses it to clear the
        /// old cell before it sets a new one.
        /// </summary>
        private int currentHighlight = -1;

        public void Init(SequenceListView sequenceListView)
        {
            var cellPrefabs = new System.Collections.Generic.Dictionary<System.Type, SequenceView>
            {
                {typeof (DotSequenceController), sequenceListView.DotSequenceView},
                {typeof (LevelSequenceController), sequenceListView.LevelSequenceView},
            };
            
            Init(sequenceListView.ScrollRect, cellPrefabs);
        }

        public void Highlight(int index, SequenceHighlightType highlightType)
        {
            if (currentHighlight != -1)
            {
                SetHighlightType(currentHighlight, SequenceHighlightType.None);
                currentHighlight = -1;
            }

            // With None, the call only clears: after cell 1 has been highlighted, Highlight(3,
            // None) leaves no cell highlighted.
            if (highlightType != SequenceHighlightType.None)
            {
                SetHighlightType(index, highlightType);
                currentHighlight = index;
            }
        }

        public override void CenterCell(int index)
        {
            // The layout is rebuilt first so that the focus anchor's position is up to date before
            // centering.
            LayoutRebuilder.ForceRebuildLayoutImmediate(Content);
            // An index out of range goes to the nearest end cell; for example, index 7 with 5
            // cells centers cell 4.
            index = Mathf.Clamp(index, 0, CellCount - 1);
            var cellContainer = cellContainers[index];
            var cellViewController = GetOrActivateCellViewController(cellContainer);
            ScrollRect.CenterObject(cellViewController.GetFocusAnchor());
            // Setting velocity to zero stops leftover scroll movement from carrying the list away
            // from the centered cell.
            ScrollRect.velocity = Vector2.zero;
            HandlePositionChanged();
        }

        public IEnumerator AnimateCenterCell(int index)
        {
            index = Mathf.Clamp(index, 0, CellCount - 1);
            var cellContainer = cellContainers[index];
            var cellViewController = GetOrActivateCellViewController(cellContainer);

            return ScrollRect.CenterObject(cellViewController.GetFocusAnchor(), SnapTime, HandlePositionChanged);
        }

        public IEnumerator CompleteBar(int index)
        {
            index = Mathf.Clamp(index, 0, CellCount - 1);
            var cellContainer = cellContainers[index];
            var cellData = cellContainer.GetCellData();
            return ScrollRect.CenterObject(GetOrActivateCellViewController(cellContainer).GetFocusAnchor(), SnapTime, HandlePositionChanged)
                .ContinueWith(() => cellData.BarProgress++)
                .ContinueWith(() => GetOrActivateCellViewController(cellContainer).AnimateBarProgress())
                .ContinueWith(sequenceComplete =>
                    !sequenceComplete
                        ? Coroutines.Coroutines.Empty()
                        : ScrollRect.CenterObject(GetOrActivateCellViewController(cellContainer).GetFocusAnchor(), SnapTime, HandlePositionChanged).ContinueWith(() => GetOrActivateCellViewController(cellContainer).CompleteSequence()));
        }

        public void EnableScrollRect(bool status)
        {
            ScrollRect.enabled = status;
        }

        protected override Type GetCellViewControllerType(SequenceState cellData)
        {
            // The type returned must be a key in the prefab map that Init builds.
            if (cellData.IsLevel)
                return typeof (LevelSequenceController);

            return typeof (DotSequenceController);
        }

        private void SetHighlightType(int index, SequenceHighlightType highlightType)
        {
            if (index >= cellContainers.Count)
                return;
            var cellContainer = cellContainers[index];
            var cellData = cellContainer.GetCellData();
            cellData.Highlight = highlightType;
            // The changed data is pushed back through UpdateCellData so that the cell shows the
            // new highlight.
            cellContainer.UpdateCellData(cellData);
        }
    }
}
