// The Explorer lobby (ExplorerManager with its tutorial and popup, and the demo game's BtnMap) and the Shop (ShopManager: the item list, the preview
// galnotors, the gachapon machine and the hero collection filled from the item pool, the jelly and credits packs, the
// lives popup, and the pet tagged GalnotorAnimation that the hero collection dresses).
using System.Collections.Generic;
using System.Linq;
using MarchingBytes;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static partial class SceneTable
{
    static partial void RegisterExplorerAndShop()
    {
        SceneManager.SceneTable["Explorer"] = Explorer;
        SceneManager.SceneTable["Shop"] = Shop;
    }

    static void Explorer()
    {
        var canvas = Common();
        var explorer = Make("ExplorerManager").AddComponent<ExplorerManager>();
        explorer.popupFeedback = Child<PopupFeedback>(canvas, "PopupFeedback");
        explorer.popupFeedback.gameObject.SetActive(false);
        explorer.panelTutorialDarken = Child<Image>(canvas, "PanelTutorialDarken");
        explorer.panelTutorialDarken.gameObject.SetActive(false);
        explorer.panelTutorial = Child<PanelTutorialV2>(canvas, "PanelTutorial");
        explorer.panelTutorial.Messages = new List<string>
        {
            "Welcome to the Explorer! Play GetHigh and GalbeRio here to earn credits.",
            "Spend your credits and jellies in the Shop.",
        };
        explorer.panelTutorial.gameObject.SetActive(false);
        explorer.btnShop = Child<Button>(canvas, "BtnShop");
        explorer.btnGalbeRio = Child<Button>(canvas, "BtnGalbeRio");
        // The demo game's map button, with its three stars off.
        var map = Child<BtnMap>(canvas, "BtnMap");
        map.gameObject.AddComponent<Image>();
        map.mapId = "1";
        map.yellowStars = Enumerable.Range(0, 3).Select(i => Child<Image>(map, "YellowStar" + i).gameObject).ToArray();
        foreach (GameObject star in map.yellowStars) star.SetActive(false);
    }

    static void Shop()
    {
        // Unused here, left empty as the saved scene may.
        foreach (string f in new[] { "ItemPanelManager.MinigameItems", "ItemPanelManager.MinigameItemBacks", "ShopManager.heroEffects", "ShopManager.HeroGalnotors" })
            Scenes.LeftEmpty.Add(f);
        var canvas = Common();
        T Off<T>(T c) where T : Component { c.gameObject.SetActive(false); return c; }
        RectTransform Rect(Component parent, string name) { return Child<RectTransform>(parent, name); }
        RectTransform Img(Component parent, string name) { return Child<Image>(parent, name).rectTransform; }
        GameObject Prefab(string name) { return Off(Make(name).transform).gameObject; }

        // The item tables are indexed by item id (seed.json's ids run to 89; the gachapon shows sprite 90 beside item 60).
        var items = Make("ItemPanelManager").AddComponent<ItemPanelManager>();
        items.Items = Enumerable.Range(0, 91).Select(i => Prefab("Item" + i)).ToArray();
        items.ItemBacks = Enumerable.Range(0, 7).Select(i => Prefab("ItemBack" + i)).ToArray();
        items.SprItems = Assets<Sprite>(Enumerable.Range(0, 91).Select(i => "Item" + i)).ToArray();

        var shop = Make("ShopManager").AddComponent<ShopManager>();
        shop.itemPanelManager = items;
        shop.popupFeedback = Off(Child<PopupFeedback>(canvas, "PopupFeedback"));
        shop.popupBuyItem = Off(Child<PopupBuyItem>(canvas, "PopupBuyItem"));
        shop.popupBuyItemCompleted = Off(Child<PopupBuyItemCompleted>(canvas, "PopupBuyItemCompleted"));
        shop.popupBuyLives = Off(Rect(canvas, "PopupBuyLives"));

        // Shop cells: one pool for the item list and the hero collection. The pooled cells are named by the slot they
        // fill (the pool hands out its last instance first), as a user picks a cell by its place in the list.
        var pool = Make("ShopPool").AddComponent<EasyObjectPool>();
        var cell = Make("ShopCell").AddComponent<ObjShopItem>();
        cell.gameObject.SetActive(false);
        cell.txtRarity = new[] { "Common", "Rare", "SuperRare" }.Select(n => Off(Rect(cell, n)).gameObject).ToArray();
        cell.LightBright = Off(Child<Image>(cell, "LightBright"));
        foreach (var (poolName, size) in new[] { ("ShopItem", 30), ("HeroItem", 40) })
        {
            pool.AddPool(poolName, cell.gameObject, size);
            var cells = pool.GetComponentsInChildren<PoolObject>(true).Where(p => p.poolName == poolName).ToList();
            for (int i = 0; i < cells.Count; i++) cells[i].name = poolName + (cells.Count - 1 - i);
        }
        shop.objPool = pool;

        shop.objBuy = Rect(canvas, "PanelBuy");
        shop.objItems = Off(Rect(canvas, "PanelItems"));
        shop.panelShopItem = Child<PanelShopItem>(shop.objItems, "PanelShopItem");
        shop.panelShopItem.prefabPool = pool;
        shop.panelShopItem.prefabPoolName = "ShopItem";
        shop.panelShopItem.content = Rect(shop.panelShopItem, "Content");
        shop.buyingGalnotors = Enumerable.Range(0, 4).Select(i =>
        {
            var g = Rect(shop.objItems, "BuyingGalnotor" + i);
            foreach (string part in new[] { "BtnBuy", "Hand", "Head", "Behind" }) Rect(g, part);
            return g;
        }).ToArray();

        // Jelly packs (filled from the billing plug-in) and credits packs (as seed.json's credit_packages).
        shop.objJellyAndCredits = Off(Rect(canvas, "PanelJellyAndCredits"));
        shop.objJelly = new[] { "Jelly50", "Jelly150", "Jelly300" }.Select(n => Child<ObjJelly>(shop.objJellyAndCredits, n)).ToArray();
        foreach (var (id, credits, jellies) in new[] { (1, 1000, 10), (2, 5000, 45), (3, 12000, 100) })
        {
            var coin = Child<ObjCoin>(shop.objJellyAndCredits, "Coin" + id);
            coin.id = id;
            coin.value = credits;
            coin.price = jellies;
        }

        // The gachapon machine; the parts the animation fades carry an Image.
        shop.objGachapon = Off(Rect(canvas, "PanelGachapon"));
        shop.objGachaponFront = Off(Rect(canvas, "PanelGachaponFront"));
        shop.GachaponBuyButton = Child<Button>(shop.objGachapon, "BtnBuyGachapon");
        shop.GachaponBuyButton2 = Child<Button>(shop.objGachaponFront, "BtnBuyGachapon2");
        shop.Knob = Child<Button>(shop.objGachapon, "Knob").GetComponent<RectTransform>();
        shop.panelDarken = Off(Img(shop.objGachapon, "PanelDarken"));
        shop.gachaponMoving = Off(Rect(shop.objGachapon, "GachaponMoving"));
        shop.itemPopup = Off(Img(shop.objGachapon, "ItemPopup"));
        shop.itemPopup2 = Off(Img(shop.objGachapon, "ItemPopup2"));
        shop.itemGlow = Off(Img(shop.objGachapon, "ItemGlow"));
        shop.itemRareGlow = Off(Img(shop.objGachapon, "ItemRareGlow"));
        shop.itemCommonGlow = Off(Img(shop.objGachapon, "ItemCommonGlow"));
        shop.luckyBall = Off(Img(shop.objGachapon, "LuckyBall"));
        shop.BigPokeBallTop = Img(shop.objGachapon, "BigPokeBallTop");
        shop.BigPokeBallBottom = Img(shop.objGachapon, "BigPokeBallBottom");
        shop.txtCongratz = Off(Child<TextMeshProUGUI>(shop.objGachapon, "TxtCongratz"));
        shop.txtCongratz.text = "Congratulations!";
        shop.txtHeroName = Off(Child<TextMeshProUGUI>(shop.objGachapon, "TxtHeroName"));
        shop.gachaponBody = Child<Rigidbody2D>(shop.objGachapon, "Gachapon");
        shop.gachaponBody.gravityScale = 0;

        // The hero collection: a grid of pooled cells, and the pet that a picked hero item dresses.
        shop.topPanel = Rect(canvas, "TopPanel");
        shop.heroPage = Off(Rect(canvas, "HeroPage"));
        shop.heroPanelBase = Child<ScrollRect>(shop.heroPage, "HeroPanelBase");
        shop.HeroPanelBase = shop.heroPanelBase.gameObject;
        shop.gridGachaponItems = Child<GridLayoutGroup>(shop.heroPanelBase, "Grid");
        shop.panelShopItem1 = Child<PanelHeroItem>(shop.heroPage, "PanelHeroItem");
        shop.panelShopItem1.prefabPool = pool;
        shop.panelShopItem1.prefabPoolName = "HeroItem";
        shop.panelShopItem1.gameObject.AddComponent<DisableComponent>().objHeroPage = shop.heroPage;
        shop.darkPanel = Off(Rect(shop.heroPage, "DarkPanel"));
        shop.galnotorParent = Rect(shop.darkPanel, "GalnotorParent");
        shop.galnotors = Enumerable.Range(0, 4).Select(i =>
        {
            var g = Off(Rect(canvas, "Galnotor" + i));
            var look = Rect(g, "GalnotorAnimation");
            look.tag = "GalnotorAnimation";
            foreach (string anchor in new[] { "Top", "RightHand", "Behind" }) Rect(look, anchor);
            return g;
        }).ToList();
    }
}
