/*
 * Drives the horizontal scroll list of seasonal collection cells, using one cell controller type
 * and one template for every item. Init stores a decoration object, registers the template, loads
 * the data and then listens to scroll changes. The decoration is shown only while the list is
 * scrolled right of its left edge, and each data update resets the list to the start and hides the
 * decoration.
 */
using System.Collections.Generic;
using Alsanor.Adv5.Core;
using static Alsanor.Adv5.Services.SeasonalConfig;
using UnityEngine;
using UnityEngine.UI;

namespace Alsanor.Adv5.Island
{
    public class SeasonalScrollListController : ScrollRectController<CollectionItemConfig, SeasonalCellViewController,
        SeasonalCellView>
    {
        private GameObject scrollListDeco;

        public void Init(ScrollRect scrollRect, SeasonalCellView contentTemplate ,GameObject scrollListDeco, List<CollectionItemConfig> data)
        {
            this.scrollListDeco = scrollListDeco;
            var mapper = new Dictionary<System.Type, SeasonalCellView>
                {{typeof(SeasonalCellViewController), contentTemplate}};
            base.Init(scrollRect, mapper);
            this.UpdateData(data);
            this.RegisterDragListener();
        }

        public override void UpdateData(List<CollectionItemConfig> data)
        {
            // Resetting both the normalized position and the content's x makes a new data set
            // start at the left edge; the y is kept.
            this.ScrollRect.horizontalNormalizedPosition = 0;
            this.ScrollRect.content.localPosition = 
                new Vector3(0, this.ScrollRect.content.localPosition.y);

            this.scrollListDeco.SetActive(false);
            
            base.UpdateData(data);
        }

        private void RegisterDragListener()
        {
            this.ScrollRect.onValueChanged.AddListener(pos =>
            {
                // pos.x is the normalized horizontal position, 0 at the left edge, so the
                // decoration appears as soon as the list moves right of it.
                this.scrollListDeco.SetActive(pos.x > 0);
            });
        }

        public override void Dispose()
        {
            // Removes every listener on the scroll rect's value event, not only the one added in
            // RegisterDragListener.
            ScrollRect.onValueChanged.RemoveAllListeners();
            base.Dispose();
        }

        protected override System.Type GetCellViewControllerType(CollectionItemConfig cellData)
        {
            return typeof(SeasonalCellViewController);
        }
    }
}
