/*
 * Runs the inventory screen: equipping and unequipping head ("Top") and hand ("RightHand") items
 * on the character, the item detail panel, buying item capacity, and selling or deleting items.
 * IsEquipHead decides whether CurrentItemHead or CurrentItemHand is acted on, so the flag and the
 * matching property must be set before a handler runs. The equipped ids on the customer in
 * GlobalManager are the shared state that decides toggling and back-piece cleanup. Sell and delete
 * share one popup and one server callback.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;
using UnityEngine.UI;
using TMPro;
using SimpleJSON;

public class InventoryManager : MonoBehaviour
{

    public HomePageManager homePageManager;


    public ItemModel CurrentItemHead { get; set; }
    public ItemModel CurrentItemHand { get; set; }
    public Sprite sprNoneItem;
    /// <summary>
    /// Character root whose Top, RightHand and Behind children hold the equipped objects. EquipItem
    /// reassigns it by tag lookup, and UnEquipItem uses whatever value the field holds at that
    /// time.
    /// </summary>
    public GameObject galnotor;

    public ItemPanelManager itemPanelManager;

    public Image imgEquipHead;
    public Image imgEquipHand;
    /// <summary>
    /// True makes handlers use CurrentItemHead and the Top slot; false makes them use
    /// CurrentItemHand and the RightHand slot.
    /// </summary>
    public bool IsEquipHead { get; set; }

    public PanelItem panelItem;

    [Header("Panel Item Click")]
    [Space(10)]
    public RectTransform panelClick;
    public TextMeshProUGUI panelClickTxtName;
    public TextMeshProUGUI panelClickTxtDes;
    public TextMeshProUGUI panelClickTxtEffect;
    public Image panelClickItem;
    public Image panelClickItemFrame;
    public Image panelClickEquipBtn;
    public RectTransform panelClickSellBtn;
    public RectTransform panelClickDeleteBtn;
    public TextMeshProUGUI panelClickEquipText;
    public Sprite panelClickEquippedSprite;
    public Sprite panelClickEquipSprite;

    [Space(10)]
    [Header("Panel Buy Slot")]
    public RectTransform panelBuySlot;
    public Button btnPurchaseSlot;

    [Space(10)]
    [Header("Popup Sell/Delete")]
    public RectTransform popupSell;
    public Text txtSellItemName;
    public TextMeshProUGUI txtSellQuestion;
    public Image imgSellItemFrame;
    public Image imgSellItemSprite;
    public RectTransform btnYesSell;
    public RectTransform btnYesDelete;



    /// <summary>
    /// Toggles the selected item. If its id equals the customer's equipped id for that slot it is
    /// unequipped, otherwise it is equipped, and the button text and sprite flip to match. A null
    /// selection changes nothing, but the list is still rebuilt.
    /// </summary>
    public void BtnEquipClick()
    {

        PersistentSingleton<SoundController>.Instance.PlaySound("Btn");
        if (IsEquipHead)
        {
            if (CurrentItemHead != null)
            {
                if (PersistentSingleton<GlobalManager>.Instance.Customer.CurrentItemHead == CurrentItemHead.Id)
                {
                    UnEquipItem(true, true);
                    panelClickEquipText.text = "Equip";
                    panelClickEquipBtn.sprite = panelClickEquipSprite;
                    CurrentItemHead.SlotType = 0;
                }
                else
                {
                    // EquipItem runs before the customer id is overwritten, because it reads the
                    // old id to find the old back piece.
                    EquipItem(CurrentItemHead.Id,"Top");
                    PersistentSingleton<GlobalManager>.Instance.Customer.CurrentItemHead = CurrentItemHead.Id;
                    panelClickEquipText.text = "Equipped";
                    panelClickEquipBtn.sprite = panelClickEquippedSprite;
                    CurrentItemHead.SlotType = 1;
                }

            }

        }
        else
        {
            if (CurrentItemHand != null)
            {
                if (PersistentSingleton<GlobalManager>.Instance.Customer.CurrentItemHand == CurrentItemHand.Id)
                {
                    UnEquipItem(false, true);
                    panelClickEquipText.text = "Equip";
                    panelClickEquipBtn.sprite = panelClickEquipSprite;
                    CurrentItemHand.SlotType = 0;
                }
                else
                {
                    EquipItem(CurrentItemHand.Id, "RightHand");
                    PersistentSingleton<GlobalManager>.Instance.Customer.CurrentItemHand = CurrentItemHand.Id;
                    panelClickEquipText.text = "Equipped";
                    panelClickEquipBtn.sprite = panelClickEquippedSprite;
                    CurrentItemHand.SlotType = 1;
                }

            }
        }

        // After SlotType is set on the chosen model, the customer's slot types are reset and the
        // list cells are rebuilt from the count of Customer.Items.
        PersistentSingleton<GlobalManager>.Instance.Customer.ResetItemSlotType();

        panelItem.ClearCells();
        panelItem.totalCount = PersistentSingleton<GlobalManager>.Instance.Customer.Items.Count;
        panelItem.RefillCells();

    }

    public void BtnPanelClickClose()
    {
        PersistentSingleton<UIUtility>.Instance.PopIn(panelClick, 0.2f);
        
    }

    /// <summary>
    /// Replaces everything under the named slot with a fresh copy of Items[id] and sends an equip
    /// request with mode 1. It then swaps the piece under Behind and shows the item's sprite in the
    /// equip image for that slot. Only "Top" and "RightHand" update an equip image.
    /// </summary>
    public void EquipItem(int id, string type)
    {

        galnotor = GameObject.FindGameObjectWithTag("GalnotorAnimation");
        GameObject item_parent = galnotor.transform.FindChild(type).gameObject;
        // Destroy takes effect at the end of the frame, so childCount and the GetChild indices
        // stay stable while this loop runs.
        for (int i = 0; i < item_parent.transform.childCount; i++)
        {
            Destroy(item_parent.transform.GetChild(i).gameObject);
        }

        // id indexes Items directly, so it must lie within that array.
        GameObject item = Instantiate(itemPanelManager.Items[id]);
        item.transform.SetParent(item_parent.transform);
        item.transform.localScale = Vector3.one;
        item.transform.localPosition = new Vector3(0, 0, 0);
        item.transform.localRotation = Quaternion.identity;
        item.gameObject.SetActive(true);


        // EquipCallback has an empty body, so the request's result never affects the local objects
        // set up here.
        PersistentSingleton<JsonManager>.Instance.EquipItem(EquipCallback, PersistentSingleton<GlobalManager>.Instance.Customer.Id, id, 1);
        GameObject behindParent = galnotor.transform.FindChild("Behind").gameObject;
        int backId = itemPanelManager.GetBackItemId(id);
        // The item replaced in this slot (the customer's id is updated after this) takes its back
        // piece with it, even when the new item has none.
        int oldBackId = itemPanelManager.GetBackItemId(type.Equals("Top") ? PersistentSingleton<GlobalManager>.Instance.Customer.CurrentItemHead : PersistentSingleton<GlobalManager>.Instance.Customer.CurrentItemHand);
        // The old back piece is removed only when the previous item has one and Behind holds a
        // child.
        if (oldBackId >= 0 && behindParent.transform.childCount > 0)
        {
            Destroy(behindParent.transform.GetChild(0).gameObject);
        }

        // GetBackItemId returns -1 for an item with no back piece. For a result of 2, the
        // ItemBacks[2] prefab is created under Behind.
        if (backId >= 0)
        {
            if (behindParent.transform.childCount > 0)
            {
                Destroy(behindParent.transform.GetChild(0).gameObject);
            }
            GameObject backItem = Instantiate(itemPanelManager.ItemBacks[backId], Vector3.zero, Quaternion.identity);

            // With worldPositionStays set to false, the prefab keeps its local values instead of
            // its world position, and local position and scale are then reset.
            backItem.transform.SetParent(behindParent.transform, false);
            backItem.gameObject.SetActive(true);

            backItem.transform.localPosition =  new Vector3(0,0,0);
            backItem.transform.localScale = Vector3.one;
        }

        if (type.Equals("Top"))
        {
            imgEquipHead.gameObject.SetActive(true);
            imgEquipHead.sprite = itemPanelManager.GetSpriteItem(id);
        }
        if (type.Equals("RightHand"))
        {

            imgEquipHand.gameObject.SetActive(true);
            imgEquipHand.sprite = itemPanelManager.GetSpriteItem(id);
        }
    }
    /// <summary>
    /// Equip and unequip requests both pass callbacks with empty bodies, so the server's success
    /// flag and JSON are ignored.
    /// </summary>
    public void EquipCallback(bool success, JObject json)
    {
    }
    public void UnequipCallback(bool success, JObject json)
    {
    }

    /// <summary>
    /// Unequips the Top slot when isTop is true and RightHand otherwise, and always sends the
    /// unequip request.
    /// </summary>
    public void BtnUnequipClick(bool isTop)
    {
        PersistentSingleton<SoundController>.Instance.PlaySound("Btn");
        UnEquipItem(isTop, true);

    }

    /// <summary>
    /// Removes a slot's object and, if the item has one, its back piece, optionally sending an
    /// unequip request with mode 2. The equipped id is read before it is cleared, so both the
    /// request and the back-piece lookup use the item being removed.
    /// </summary>
    private void UnEquipItem(bool isTop, bool sendToServer)
    {
        if (isTop)
        {
            if (sendToServer)
                PersistentSingleton<JsonManager>.Instance.EquipItem(UnequipCallback, PersistentSingleton<GlobalManager>.Instance.Customer.Id, PersistentSingleton<GlobalManager>.Instance.Customer.CurrentItemHead,2);

            int backId = itemPanelManager.GetBackItemId(PersistentSingleton<GlobalManager>.Instance.Customer.CurrentItemHead);
            // Unlike EquipItem, this destroys every child of Behind whenever the item has a back
            // piece.
            if (backId >= 0)
            {
                GameObject behindParent = galnotor.transform.FindChild("Behind").gameObject;
                for (int i = 0; i < behindParent.transform.childCount; i++)
                {
                    Destroy(behindParent.transform.GetChild(i).gameObject);
                }
            }
            GameObject item_parent = galnotor.transform.FindChild("Top").gameObject;
            // The equip image is hidden and the customer id set to -1 inside this loop, so those
            // steps run only when Top has at least one child.
            for(int i = 0; i < item_parent.transform.childCount; i++) { 
                Destroy(item_parent.transform.GetChild(i).gameObject);
                imgEquipHead.sprite = sprNoneItem;
                imgEquipHead.gameObject.SetActive(false);
                PersistentSingleton<GlobalManager>.Instance.Customer.CurrentItemHead = -1;
            
            }

        }
        else
        {
            if (sendToServer)
                PersistentSingleton<JsonManager>.Instance.EquipItem(UnequipCallback, PersistentSingleton<GlobalManager>.Instance.Customer.Id, PersistentSingleton<GlobalManager>.Instance.Customer.CurrentItemHand,2);

            int backId = itemPanelManager.GetBackItemId(PersistentSingleton<GlobalManager>.Instance.Customer.CurrentItemHand);
            if (backId >= 0)
            {
                GameObject behindParent = galnotor.transform.FindChild("Behind").gameObject;
                for (int i = 0; i < behindParent.transform.childCount; i++)
                {
                    Destroy(behindParent.transform.GetChild(i).gameObject);
                }
            }

            GameObject item_parent = galnotor.transform.FindChild("RightHand").gameObject;
            // Same as the Top branch: the hand image is hidden and CurrentItemHand set to -1 only
            // when RightHand has at least one child.
            for (int i = 0; i < item_parent.transform.childCount; i++)
            {
                Destroy(item_parent.transform.GetChild(i).gameObject);
                imgEquipHand.sprite = sprNoneItem;
                imgEquipHand.gameObject.SetActive(false);
                PersistentSingleton<GlobalManager>.Instance.Customer.CurrentItemHand = -1;

            }
        }
    }

    /// <summary>
    /// Re-enables the purchase button that BtnPurchaseSlotClick disabled, then animates the panel
    /// closed.
    /// </summary>
    public void BtnPanelBuySlotClose()
    {
        btnPurchaseSlot.interactable = true;
        PersistentSingleton<UIUtility>.Instance.PopIn(panelBuySlot, 0.2f);
    }

    /// <summary>
    /// interactable works as a guard, so a second click before the callback arrives sends no second
    /// request. The last argument passed is 1.
    /// </summary>
    public void BtnPurchaseSlotClick()
    {
        if (btnPurchaseSlot.interactable) {
            btnPurchaseSlot.interactable = false;
            PersistentSingleton<JsonManager>.Instance.BuyItemCapacity(BuyItemCapacityCallback, PersistentSingleton<GlobalManager>.Instance.Customer.Id, 1);
        }
    }

    /// <summary>
    /// Runs whether or not the purchase succeeded. The customer is fetched again through
    /// HomePageManager's callback, and closing the panel makes the purchase button clickable again.
    /// </summary>
    public void BuyItemCapacityCallback(bool success, JObject json) {
        PersistentSingleton<JsonManager>.Instance.GetCustomer(homePageManager.GetCustomerDataCallback, PersistentSingleton<GlobalManager>.Instance.Customer.Id);
        BtnPanelBuySlotClose();
    }

    /// <summary>
    /// Opens the shared popup in sell mode, with yes-sell shown and yes-delete hidden, and fills it
    /// from the selected head or hand item.
    /// </summary>
    public void BtnSellItemClick()
    {
        PersistentSingleton<SoundController>.Instance.PlaySound("Btn");
        popupSell.gameObject.SetActive(true);
        btnYesSell.gameObject.SetActive(true);
        btnYesDelete.gameObject.SetActive(false);

        if (IsEquipHead) {
            txtSellItemName.text = CurrentItemHead.Name;
            // Frames by category: ITEM uses normal frame 0 and MERCH uses merch frame 0. VIRTUAL
            // uses the normal, rare or super frame 0 for rarity 0, 1 or 2. Any other category or
            // rarity keeps the previous frame sprite.
            if(CurrentItemHead.CategoryNum == (int)ItemCategoryEnum.ITEM)
            {
                imgSellItemFrame.sprite = itemPanelManager.GetItemFrames(0, false);
            }
            else if (CurrentItemHead.CategoryNum == (int)ItemCategoryEnum.MERCH)
            {
                imgSellItemFrame.sprite = itemPanelManager.GetMerchItemFrames(0, true);
            }
            else if (CurrentItemHead.CategoryNum == (int)ItemCategoryEnum.VIRTUAL)
            {
                if (CurrentItemHead.RarityNum == 0)
                {
                    imgSellItemFrame.sprite = itemPanelManager.GetItemFrames(0, false);
                }
                else if (CurrentItemHead.RarityNum == 1)
                {
                    imgSellItemFrame.sprite = itemPanelManager.GetRareItemFrames(0, false);
                }
                else if (CurrentItemHead.RarityNum == 2)
                {
                    imgSellItemFrame.sprite = itemPanelManager.GetSuperItemFrames(0, false);
                }
            }
            imgSellItemSprite.sprite = itemPanelManager.GetSpriteItem(CurrentItemHead.Id);
            // The head item's price is halved as a double, so a Price of 25 shows 12.5. Coin
            // currency reads Credits and any other currency reads Jellies.
            txtSellQuestion.text = string.Format("Sell {0} for {1} {2}", CurrentItemHead.Name, CurrentItemHead.Price / 2d, CurrentItemHead.TypeCurrency == (int)E_CurrencyType.Coin ? "Credits" : "Jellies");
        }
        else
        {
            txtSellItemName.text = CurrentItemHand.Name;
            if (CurrentItemHand.CategoryNum == (int)ItemCategoryEnum.ITEM)
            {
                imgSellItemFrame.sprite = itemPanelManager.GetItemFrames(0, false);
            }
            else if (CurrentItemHand.CategoryNum == (int)ItemCategoryEnum.MERCH)
            {
                imgSellItemFrame.sprite = itemPanelManager.GetMerchItemFrames(0, true);
            }
            else if (CurrentItemHand.CategoryNum == (int)ItemCategoryEnum.VIRTUAL)
            {
                if (CurrentItemHand.RarityNum == 0)
                {
                    imgSellItemFrame.sprite = itemPanelManager.GetItemFrames(0, false);
                }
                else if (CurrentItemHand.RarityNum == 1)
                {
                    imgSellItemFrame.sprite = itemPanelManager.GetRareItemFrames(0, false);
                }
                else if (CurrentItemHand.RarityNum == 2)
                {
                    imgSellItemFrame.sprite = itemPanelManager.GetSuperItemFrames(0, false);
                }
            }
            imgSellItemSprite.sprite = itemPanelManager.GetSpriteItem(CurrentItemHand.Id);
            txtSellQuestion.text = string.Format("Sell {0} for {1} {2}", CurrentItemHand.Name, CurrentItemHand.Price / 2, CurrentItemHand.TypeCurrency == (int)E_CurrencyType.Coin ? "Credits" : "Jellies");
        }


    }

    /// <summary>
    /// Sends the sell request with mode 1, the item's CiId and its Id. The result goes to
    /// SellItemCallback, which DeleteItem also uses.
    /// </summary>
    public void SellItem() {
        Debug.Log("here");
        PersistentSingleton<SoundController>.Instance.PlaySound("Btn");
        if (IsEquipHead) {
            PersistentSingleton<JsonManager>.Instance.HandleDeleteSellItem(SellItemCallback, PersistentSingleton<GlobalManager>.Instance.Customer.Id, CurrentItemHead.CiId, CurrentItemHead.Id, 1);
        }
        else {
            Debug.Log("here");
            PersistentSingleton<JsonManager>.Instance.HandleDeleteSellItem(SellItemCallback, PersistentSingleton<GlobalManager>.Instance.Customer.Id, CurrentItemHand.CiId, CurrentItemHand.Id, 1);
        }
    }

    /// <summary>
    /// On failure nothing happens and the popup stays open. On success the item is removed locally
    /// by Id and unequipped without a second request if it was equipped. Both panels then close,
    /// the list is rebuilt, the owned text is updated and the customer is fetched again.
    /// </summary>
    private void SellItemCallback(bool success, JObject json) {
        if (success) {
            if (IsEquipHead) {
                PersistentSingleton<GlobalManager>.Instance.Customer.RemoveItem(CurrentItemHead.Id);
                // This check runs after RemoveItem and reads Id from the CurrentItemHead model,
                // which is still held here.
                if (CurrentItemHead.Id == PersistentSingleton<GlobalManager>.Instance.Customer.CurrentItemHead) {
                    UnEquipItem(true, false);
                }
            }
            else {
                PersistentSingleton<GlobalManager>.Instance.Customer.RemoveItem(CurrentItemHand.Id);
                if (CurrentItemHand.Id == PersistentSingleton<GlobalManager>.Instance.Customer.CurrentItemHand) {
                    UnEquipItem(false, false);
                }
            }

            panelClick.gameObject.SetActive(false);
            popupSell.gameObject.SetActive(false);
            panelItem.ClearCells();
            panelItem.totalCount = PersistentSingleton<GlobalManager>.Instance.Customer.Items.Count;
            panelItem.RefillCells();
            // With ItemsCount 7 and ItemCapacity 20, the text reads "Owned 7/20".
            homePageManager.txtOwned.text = string.Format("Owned {0}/{1}", PersistentSingleton<GlobalManager>.Instance.Customer.ItemsCount, PersistentSingleton<GlobalManager>.Instance.Customer.ItemCapacity);
            PersistentSingleton<JsonManager>.Instance.GetCustomer(homePageManager.GetCustomerDataCallback, PersistentSingleton<GlobalManager>.Instance.Customer.Id);
        }
    }

    /// <summary>
    /// Opens the same popup in delete mode, with only yes-delete shown. The frame and sprite are
    /// chosen as in BtnSellItemClick, and the question text is fixed.
    /// </summary>
    public void BtnDeleteItemClick()
    {
        PersistentSingleton<SoundController>.Instance.PlaySound("Btn");
        popupSell.gameObject.SetActive(true);
        btnYesSell.gameObject.SetActive(false);
        btnYesDelete.gameObject.SetActive(true);
        if (IsEquipHead)
        {
            txtSellItemName.text = CurrentItemHead.Name;
            if (CurrentItemHead.CategoryNum == (int)ItemCategoryEnum.ITEM)
            {
                imgSellItemFrame.sprite = itemPanelManager.GetItemFrames(0, false);
            }
            else if (CurrentItemHead.CategoryNum == (int)ItemCategoryEnum.MERCH)
            {
                imgSellItemFrame.sprite = itemPanelManager.GetMerchItemFrames(0, true);
            }
            else if (CurrentItemHead.CategoryNum == (int)ItemCategoryEnum.VIRTUAL)
            {
                if (CurrentItemHead.RarityNum == 0)
                {
                    imgSellItemFrame.sprite = itemPanelManager.GetItemFrames(0, false);
                }
                else if (CurrentItemHead.RarityNum == 1)
                {
                    imgSellItemFrame.sprite = itemPanelManager.GetRareItemFrames(0, false);
                }
                else if (CurrentItemHead.RarityNum == 2)
                {
                    imgSellItemFrame.sprite = itemPanelManager.GetSuperItemFrames(0, false);
                }
            }
            imgSellItemSprite.sprite = itemPanelManager.GetSpriteItem(CurrentItemHead.Id);
        }
        else
        {
            txtSellItemName.text = CurrentItemHand.Name;
            if (CurrentItemHand.CategoryNum == (int)ItemCategoryEnum.ITEM)
            {
                imgSellItemFrame.sprite = itemPanelManager.GetItemFrames(0, false);
            }
            else if (CurrentItemHand.CategoryNum == (int)ItemCategoryEnum.MERCH)
            {
                imgSellItemFrame.sprite = itemPanelManager.GetMerchItemFrames(0, true);
            }
            else if (CurrentItemHand.CategoryNum == (int)ItemCategoryEnum.VIRTUAL)
            {
                if (CurrentItemHand.RarityNum == 0)
                {
                    imgSellItemFrame.sprite = itemPanelManager.GetItemFrames(0, false);
                }
                else if (CurrentItemHand.RarityNum == 1)
                {
                    imgSellItemFrame.sprite = itemPanelManager.GetRareItemFrames(0, false);
                }
                else if (CurrentItemHand.RarityNum == 2)
                {
                    imgSellItemFrame.sprite = itemPanelManager.GetSuperItemFrames(0, false);
                }
            }
            imgSellItemSprite.sprite = itemPanelManager.GetSpriteItem(CurrentItemHand.Id);
        }
        // Set after both branches because the delete prompt does not depend on the item.
        txtSellQuestion.text = string.Format("Do you want to delete this item?");

    }

    /// <summary>
    /// Sends the same request with mode 2, and SellItemCallback handles the reply exactly as it
    /// handles a sale.
    /// </summary>
    public void DeleteItem()
    {
        PersistentSingleton<SoundController>.Instance.PlaySound("Btn");
        if (IsEquipHead)
        {
            PersistentSingleton<JsonManager>.Instance.HandleDeleteSellItem(SellItemCallback, PersistentSingleton<GlobalManager>.Instance.Customer.Id, CurrentItemHead.CiId, CurrentItemHead.Id, 2);
        }
        else
        {
            PersistentSingleton<JsonManager>.Instance.HandleDeleteSellItem(SellItemCallback, PersistentSingleton<GlobalManager>.Instance.Customer.Id, CurrentItemHand.CiId, CurrentItemHand.Id, 2);
        }
    }

    /// <summary>
    /// Hides HomePageManager's feedback popup.
    /// </summary>
    public void DeactiveFeedbackPopup() {
        homePageManager.popupFeedback.gameObject.SetActive(false);
    }
}
