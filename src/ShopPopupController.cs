/*
 * Opens the island shop popup either normally or in funnel mode, where it shows a single card and
 * hides the tabs and the close button. Open picks the item to focus, builds the card list for that
 * item's tab, and creates or refreshes the kept ShopListController. It then runs the base init,
 * the display, the card show tween and only then the listeners. Tab clicks rebuild the list
 * through GetConfigs. Close saves the cleared unlock cache, brings back the side UI and tooltips
 * that Open hid, and hides the popup. The list controller outlives each opening and is released
 * only in Dispose.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Island;
using Alsanor.Adv5.Services;
using Alsanor.Coroutines;

/// <summary>
/// The shop popup. It opens on the category and card of the item it is given, else of the item
/// remembered from the last purchase, else on the first building. Items unlocked since the shop
/// was last closed get the unlock card once; closing marks them as seen.
/// </summary>
public class ShopPopupController : PopupSceneController<ShopPopupController, ShopPopupRoot>
{
    [Inject] public IsoItemConfigService IsoItemConfigService { private get; set; }
    [Inject] public SeasonalStateService SeasonalStateService { private get; set; }
    [Inject] public CacheStateService CacheStateService { private get; set; }
    [Inject] public IGameStateService GameStateService { private get; set; }
    [Inject] public IslandUIController IslandUIController { private get; set; }
    [Inject] public IslandTooltipsController IslandTooltipsController { private get; set; }

    private ShopListController listController;
    /// <summary>
    /// Read and cleared by the next Open, so a value set through SetPreselectedItem affects one
    /// opening only, and only when that Open gets no config.
    /// </summary>
    private IsoItemConfig preselectedItem;
    private ShopCategory currentCategory;
    /// <summary>
    /// Built in every Open, but handed to ShopListController only when it is first created;
    /// UpdateData does not receive it.
    /// </summary>
    private List<IsoItemConfig> cachedUnlockedItems;
    /// <summary>
    /// Set by the two Init entry points before Open runs; it decides tab and close button
    /// visibility, the single-card list and whether OnCloseAction closes.
    /// </summary>
    private bool isInFunnel;

    public IEnumerator Init(RectTransform origin, IsoItemConfig config)
    {
        isInFunnel = false;
        return Open(origin, config);
    }

    /// <summary>
    /// The funnel's shop: only the given item's card, without tabs or closing.
    /// </summary>
    public IEnumerator InitForFunnel(RectTransform origin, IsoItemConfig config)
    {
        isInFunnel = true;
        return Open(origin, config);
    }

    public void SetPreselectedItem(IsoItemConfig config)
    {
        preselectedItem = config;
    }

    public void Close()
    {
        RemoveListeners();

        // The stored unlocked ids are cleared inside a save, so the next Open builds its unlock
        // list only from items unlocked after this close.
        GameStateService.Save(() => CacheStateService.ClearUnlockedIsoItems());
        IslandUIController.UpdateShopNotifications();
        // Undoes HideSideUI and the tooltip Hide done in Open.
        InjectionFactory.Create<ShowIslandSideUICommand>().Execute();
        IslandTooltipsController.Display();

        // The card hide tween is started but not awaited before Hide.
        listController.HideCardsSequence();
        Hide();
    }

    public override void Dispose()
    {
        listController.SafeDispose();
        // Nulled so that an Open after Dispose creates a new list controller instead of reusing
        // the disposed one.
        listController = null;
        base.Dispose();
    }

    protected override void OnCloseAction()
    {
        // In the funnel the close button and the background do nothing, so the popup leaves only
        // when Close is called directly.
        if (!isInFunnel)
        {
            Close();
        }
    }

    protected override void AddListeners()
    {
        SceneRoot.CloseButton.onClick.AddListener(OnCloseAction);
        SceneRoot.BlockingBackground.onClick.AddListener((PointerEventData eventData) => OnCloseAction());
        SceneRoot.BuildingsTab.onClick.AddListener(() => SelectCategory(ShopCategory.Buildings));
        SceneRoot.DecorationsTab.onClick.AddListener(() => SelectCategory(ShopCategory.Decorations));
        SceneRoot.SeasonalTab.onClick.AddListener(() => SelectCategory(ShopCategory.Seasonal));
        base.AddListeners();
    }

    protected override void RemoveListeners()
    {
        SceneRoot.CloseButton.onClick.RemoveAllListeners();
        SceneRoot.BlockingBackground.onClick.RemoveAllListeners();
        SceneRoot.BuildingsTab.onClick.RemoveAllListeners();
        SceneRoot.DecorationsTab.onClick.RemoveAllListeners();
        SceneRoot.SeasonalTab.onClick.RemoveAllListeners();
        base.RemoveListeners();
    }

    private IEnumerator Open(RectTransform origin, IsoItemConfig config)
    {
        // The preselected item is consumed even when a config is passed and wins.
        IsoItemConfig selected = config ?? preselectedItem;
        preselectedItem = null;

        IslandUIController.HideSideUI();
        IslandTooltipsController.Hide();

        // Ids whose config lookup has no value are dropped silently.
        cachedUnlockedItems = CacheStateService.GetUnlockedIsoItems()
            .Select(id => IsoItemConfigService.GetConfig(id))
            .Where(result => result.HasValue)
            .Select(result => result.Value)
            .ToList();

        SceneRoot.TitleText.text = LocalisationService.GetText("popup.shop.title");
        // The seasonal tab appears only outside the funnel and while a season is active.
        SceneRoot.SeasonalTab.gameObject.SetActive(!isInFunnel && SeasonalStateService.IsSeasonalActive);
        SceneRoot.BuildingsTab.gameObject.SetActive(!isInFunnel);
        SceneRoot.DecorationsTab.gameObject.SetActive(!isInFunnel);
        SceneRoot.CloseButton.gameObject.SetActive(!isInFunnel);

        currentCategory = selected != null ? GetCategory(selected) : ShopCategory.Buildings;
        // In the funnel with an item the list holds just that item; in the funnel without one it
        // falls back to the full Buildings tab.
        List<IsoItemConfig> data = isInFunnel && selected != null
            ? new List<IsoItemConfig> {selected}
            : GetConfigs(currentCategory);
        // IndexOf gives -1 when the item is not in the list, and Max turns that into the first
        // card; for example an item missing from data gives max(0, -1) = 0.
        int selectedIndex = selected != null ? Mathf.Max(0, data.IndexOf(selected)) : 0;

        // The first opening creates the list controller; later openings reuse it with new data.
        if (listController == null)
        {
            listController = InjectionFactory.Create<ShopListController>();
            listController.Init(SceneRoot.ShopListView, data, selectedIndex, cachedUnlockedItems);
        }
        else
        {
            listController.UpdateData(data, selectedIndex);
        }

        // Listeners are added only after the show tween completes, so clicks during the opening
        // animation are not handled.
        return base.Init()
            .ContinueWith(() => Display(origin))
            .ContinueWith(() => AwaitTween(listController.ShowCardsSequence()))
            .ContinueWith(() => AddListeners());
    }

    private void SelectCategory(ShopCategory category)
    {
        // Clicking the current tab keeps the list as it is.
        if (category == currentCategory)
        {
            return;
        }

        currentCategory = category;
        // Switching tabs always selects the first card.
        listController.UpdateData(GetConfigs(category), 0);
        listController.ShowCardsSequence();
    }

    /// <summary>
    /// Items of the active season are in the seasonal tab, the others in the tab of their shop
    /// category.
    /// </summary>
    private ShopCategory GetCategory(IsoItemConfig config)
    {
        if (SeasonalStateService.IsSeasonalActive && SeasonalStateService.SeasonalState.Config.ContainsItem(config.Id))
        {
            return ShopCategory.Seasonal;
        }

        // Any other shop category maps to Buildings, including Seasonal when no season is active.
        return config.ShopCategory == ShopCategory.Decorations ? ShopCategory.Decorations : ShopCategory.Buildings;
    }

    /// <summary>
    /// The items of a tab in the order they unlock.
    /// </summary>
    private List<IsoItemConfig> GetConfigs(ShopCategory category)
    {
        if (category == ShopCategory.Seasonal)
        {
            return SeasonalStateService.IsSeasonalActive
                ? IsoItemConfigService.GetConfigsBySeasonal(SeasonalStateService.SeasonalState.Config)
                : new List<IsoItemConfig>();
        }

        // Both item categories are merged. An item stays only if its own shop category and
        // GetCategory both equal the tab, so an active season's items leave their normal tab, and
        // items marked Seasonal never show here. The result is sorted by stars, then by chapter.
        return IsoItemConfigService.GetConfigsByCategory(IsoItemCategory.Building)
            .Concat(IsoItemConfigService.GetConfigsByCategory(IsoItemCategory.Decoration))
            .Where(config => config.ShopCategory == category && GetCategory(config) == category)
            .OrderBy(config => config.Unlock.Stars)
            .ThenBy(config => config.Unlock.Chapter)
            .ToList();
    }

    /// <summary>
    /// Wraps a DOTween tween so the open chain can wait for it as a coroutine step.
    /// </summary>
    private static IEnumerator AwaitTween(DG.Tweening.Tween tween)
    {
        yield return DG.Tweening.TweenExtensions.WaitForCompletion(tween);
    }
}
