using System;
using UnityEngine;

namespace Alsanor.Adv5.Core
{
    /// <summary>
    /// Fills one cell view of a scroll list with data. The list enables the controller while its
    /// cell is in view and disables it when the cell leaves, unless stayActive is set.
    /// </summary>
    public abstract class CellViewController<TData, TView> : IDisposable where TView : Component, ICellView
    {
        public TView View { get; private set; }

        public bool Enabled { get; private set; }

        /// <summary>
        /// When true the cell keeps its view active outside the viewport.
        /// </summary>
        public virtual bool stayActive
        {
            get { return false; }
        }

        public void Init(TView view)
        {
            View = view;
        }

        public abstract void Update(TData data);

        public virtual void OnEnable()
        {
        }

        public virtual void OnDisable()
        {
        }

        public virtual void Dispose()
        {
            View.DestroyOwner();
        }

        public void Enable()
        {
            if (Enabled)
            {
                return;
            }

            Enabled = true;
            View.gameObject.SetActive(true);
            OnEnable();
        }

        public void Disable()
        {
            if (!Enabled)
            {
                return;
            }

            Enabled = false;
            OnDisable();
            if (!stayActive)
            {
                View.gameObject.SetActive(false);
            }
        }
    }
}
