/*
 * Lays out one cell rect per data item along a horizontal ScrollRect. A cell's controller and view
 * are made only when the cell first overlaps the viewport. UpdateData builds the cells and sizes
 * the content. Each scroll event runs HandlePositionChanged, which enables visible cells and
 * disables the rest, so cells scrolled away keep their views but idle. Init must run first, since
 * layout and cloning read the ScrollRect and prototypes it stores.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Alsanor.Adv5.Core
{
    /// <summary>
    /// A horizontal scroll list of data items. Each item gets a cell rect in the content, laid out
    /// left to right at the width of its prototype; the cell's controller (chosen per item by
    /// GetCellViewControllerType) and a clone of its prototype view are made when the cell first
    /// comes into view, and the controller is disabled while the cell is out of view.
    /// </summary>
    public abstract class ScrollRectController<TData, TCtrl, TView> : IScrollRectController, IDisposable
        where TCtrl : CellViewController<TData, TView>
        where TView : Component, ICellView
    {
        [Inject]
        public InjectionFactory InjectionFactory { protected get; set; }

        protected readonly List<CellContainer<TData, TCtrl, TView>> cellContainers =
            new List<CellContainer<TData, TCtrl, TView>>();

        private readonly Vector3[] corners = new Vector3[4];
        private Dictionary<Type, TView> prototypeCells;

        public ScrollRect ScrollRect { get; private set; }

        public RectTransform ViewPort
        {
            // Without an assigned viewport, the ScrollRect's own rect serves as the visible area.
            get { return ScrollRect.viewport != null ? ScrollRect.viewport : (RectTransform) ScrollRect.transform; }
        }

        public RectTransform Content
        {
            get { return ScrollRect.content; }
        }

        public int CellCount
        {
            get { return cellContainers.Count; }
        }

        public bool Enabled { get; private set; }

        public float Velocity
        {
            get { return ScrollRect.velocity.x; }
        }

        public float ViewPortPivotPosition
        {
            get
            {
                // Corner 0 is bottom-left and corner 2 is top-right, so this gives the world x of
                // the viewport's horizontal centre.
                ViewPort.GetWorldCorners(corners);
                return (corners[0].x + corners[2].x) * 0.5f;
            }
        }

        public float ViewPortSize
        {
            get { return ViewPort.rect.width; }
        }

        public virtual void Init(ScrollRect scrollRect, Dictionary<Type, TView> prototypeCells)
        {
            ScrollRect = scrollRect;
            this.prototypeCells = prototypeCells;

            foreach (TView prototype in prototypeCells.Values)
            {
                // Prototypes are only templates for cloning, so they are hidden rather than shown
                // among the cells.
                prototype.gameObject.SetActive(false);
            }

            ScrollRect.onValueChanged.AddListener(OnValueChanged);
            Enabled = ScrollRect.enabled;
        }

        public virtual void UpdateData(List<TData> data)
        {
            ClearCells();

            float position = 0f;
            for (int i = 0; i < data.Count; i++)
            {
                // The indexer throws if the controller type chosen for an item has no prototype.
                TView prototype = prototypeCells[GetCellViewControllerType(data[i])];
                Vector2 size = ((RectTransform) prototype.transform).sizeDelta;

                var cell = new GameObject("cell_" + i).AddComponent<RectTransform>();
                cell.SetParent(Content, false);
                cell.sizeDelta = size;
                // Each cell is placed by its centre after the widths before it: widths 200 and 300
                // give centres at 100 and 350 and a content width of 500.
                cell.anchoredPosition = new Vector2(position + size.x * 0.5f, 0f);
                position += size.x;

                cellContainers.Add(new CellContainer<TData, TCtrl, TView>(i, data[i], cell));
            }

            // The content width is the sum of the cell widths; its height is left as it was.
            Content.sizeDelta = new Vector2(position, Content.sizeDelta.y);
            // Cells already in view get their controllers now rather than at the first scroll.
            HandlePositionChanged();
        }

        public virtual void CenterCell(int index)
        {
            if (cellContainers.Count == 0)
            {
                return;
            }

            // An index out of range is clamped: 7 with five cells centres cell 4.
            index = Mathf.Clamp(index, 0, cellContainers.Count - 1);
            ScrollRect.CenterObject(cellContainers[index].RectTransform);
            // Velocity is zeroed so inertia does not carry the list away from the centred cell.
            ScrollRect.velocity = Vector2.zero;
            HandlePositionChanged();
        }

        public void Enable()
        {
            Enabled = true;
            ScrollRect.enabled = true;
        }

        public virtual void Disable()
        {
            Enabled = false;
            ScrollRect.enabled = false;
        }

        public IEnumerable<ICellContainer> GetActiveCells()
        {
            // Only cells whose controller has been made and is enabled count, which after
            // HandlePositionChanged means the cells in view.
            return cellContainers
                .Where(cell => cell.GetCellViewController() != null && cell.GetCellViewController().Enabled)
                .Cast<ICellContainer>();
        }

        public virtual void Dispose()
        {
            // The listener is removed first so that no scroll event reaches cells that are being
            // cleared.
            ScrollRect.onValueChanged.RemoveListener(OnValueChanged);
            ClearCells();
        }

        protected abstract Type GetCellViewControllerType(TData cellData);

        /// <summary>
        /// Makes the cell's controller and view if the cell has none yet, and enables it.
        /// </summary>
        protected TCtrl GetOrActivateCellViewController(CellContainer<TData, TCtrl, TView> cellContainer)
        {
            TCtrl controller = cellContainer.GetCellViewController();
            if (controller == null)
            {
                Type type = GetCellViewControllerType(cellContainer.GetCellData());
                TView view = UnityEngine.Object.Instantiate(prototypeCells[type], cellContainer.RectTransform, false);
                // The clone sits at its cell's pivot, where the cell was laid out.
                view.transform.localPosition = Vector3.zero;

                controller = CreateCellViewController(type);
                controller.Init(view);
                controller.Enable();
                cellContainer.SetCellViewController(controller);
                return controller;
            }

            // A cell's controller and view are made once; later visits only enable them again.
            controller.Enable();
            return controller;
        }

        /// <summary>
        /// Enables the controllers of the cells in view and disables the others.
        /// </summary>
        protected void HandlePositionChanged()
        {
            ViewPort.GetWorldCorners(corners);
            float viewLeft = corners[0].x;
            // The viewport bounds are copied out because the same corners array is reused for each
            // cell below.
            float viewRight = corners[2].x;

            foreach (var cellContainer in cellContainers)
            {
                cellContainer.RectTransform.GetWorldCorners(corners);
                // A cell counts as visible if its x range overlaps the viewport's at all, touching
                // edges included.
                bool isVisible = corners[2].x >= viewLeft && corners[0].x <= viewRight;

                if (isVisible)
                {
                    GetOrActivateCellViewController(cellContainer);
                }
                else if (cellContainer.GetCellViewController() != null)
                {
                    // A cell that has never been in view has no controller and is left alone, so
                    // its view is never made.
                    cellContainer.GetCellViewController().Disable();
                }
            }
        }

        private TCtrl CreateCellViewController(Type type)
        {
            return (TCtrl) InjectionFactory.Create(type);
        }

        private void OnValueChanged(Vector2 position)
        {
            HandlePositionChanged();
        }

        private void ClearCells()
        {
            foreach (var cellContainer in cellContainers)
            {
                cellContainer.Dispose();
            }

            cellContainers.Clear();
        }
    }
}
