using UnityEngine;

namespace Alsanor.Adv5.Core
{
    /// <summary>
    /// Holds one data item of a scroll list and the rect it takes in the content. The controller
    /// and its view are made only when the cell first comes into view.
    /// </summary>
    public class CellContainer<TData, TCtrl, TView> : ICellContainer
        where TCtrl : CellViewController<TData, TView>
        where TView : Component, ICellView
    {
        private TData data;
        private TCtrl controller;

        public CellContainer(int index, TData data, RectTransform rectTransform)
        {
            Index = index;
            this.data = data;
            RectTransform = rectTransform;
        }

        public int Index { get; private set; }

        public RectTransform RectTransform { get; private set; }

        public TData GetCellData()
        {
            return data;
        }

        /// <summary>
        /// Null until the cell has been in view once.
        /// </summary>
        public TCtrl GetCellViewController()
        {
            return controller;
        }

        public void SetCellViewController(TCtrl cellViewController)
        {
            controller = cellViewController;
            controller.Update(data);
        }

        public void UpdateCellData(TData cellData)
        {
            data = cellData;
            if (controller != null)
            {
                controller.Update(data);
            }
        }

        public void Dispose()
        {
            if (controller != null)
            {
                controller.Dispose();
                controller = null;
            }

            RectTransform.DestroyOwner();
        }
    }
}
