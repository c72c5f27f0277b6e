/*
 * Describes one inventory slot or shop item: identity, text, price with its currency code, level
 * requirement, category and rarity. Its SlotType says whether the slot holds an unused item or a
 * used one, or is empty or locked. CustomerModel.SetData fills player slots with the long SetData
 * overload for real items and the short one for placeholders.
 */
using UnityEngine;

public class ItemModel {
    public ItemModel() {

    }

    public int Id
    {
        get;
        set;
    }

    public string Name
    {
        get;
        set;
    }

    public string Effect
    {
        get;
        set;
    }

    public int Type
    {
        get;
        set;
    }

    public string Description
    {
        get;
        set;
    }

    /// <summary>
    /// Placeholder slots carry -1 here.
    /// </summary>
    public double Price
    {
        get;
        set;
    }

    /// <summary>
    /// 0: game score
    /// 1: jelly
    /// 2: credit
    /// </summary>
    public int TypeCurrency
    {
        get;
        set;
    }

    /// <summary>
    ///When SlotType = 0: the item is in database but it has not been used
    ///When  SlotType = 1: The item has been used
    ///When  SlotType = 2: The empty Slot
    ///When  SlotType = 3: The locking slot
    ///When SlotType = -1: No slot
    /// </summary>
    public int SlotType
    {
        get;
        set;
    }

    public int LevelRequire
    {
        get;
        set;
    }

    public bool IsMerchantItem
    {
        get;
        set;
    }

    public string Category
    {
        get;
        set;
    }

    public int CategoryNum {
        get;
        set;
    }

    public string Rarity
    {
        get;
        set;
    }

    public int RarityNum {
        get;
        set;
    }

    /// <summary>
    /// CustomerModel passes 1 for every inventory entry.
    /// </summary>
    public int Owned
    {
        get;
        set;
    }

    public int CiId {
        get;
        set;
    }

    /// <summary>
    /// Short form: leaves Category, Rarity, CategoryNum, RarityNum, Owned and CiId unchanged, so on
    /// a new instance they stay null or 0. CustomerModel uses it for empty and locked slots with Id
    /// -1.
    /// </summary>
    public void SetData(int _id, string _name, string _effect, int _type, string _description, double _price, int _typeCurrency, int _slotType, int _levelRequire, bool _isMerchant) {
        this.Id = _id;
        this.Name = _name;
        this.Effect = _effect;
        this.Type = _type;
        this.Description = _description;
        this.Price = _price;
        this.TypeCurrency = _typeCurrency;
        this.SlotType = _slotType;
        this.LevelRequire = _levelRequire;
        this.IsMerchantItem = _isMerchant;
    }

    /// <summary>
    /// Full form used for real items; _isOwned fills Owned and _ciId fills CiId.
    /// </summary>
    public void SetData(int _id, string _name, string _effect, int _type, string _description, double _price, int _typeCurrency, int _slotType, int _levelRequire,
        bool _isMerchant, string _category, string _rarity, int _categoryNum, int _rarityNum, int _isOwned, int _ciId) {
        this.Id = _id;
        this.Name = _name;
        this.Effect = _effect;
        this.Type = _type;
        this.Description = _description;
        this.Price = _price;
        this.TypeCurrency = _typeCurrency;
        this.SlotType = _slotType;
        this.LevelRequire = _levelRequire;
        this.IsMerchantItem = _isMerchant;
        this.Category = _category;
        this.CategoryNum = _categoryNum;
        this.Rarity = _rarity;
        this.RarityNum = _rarityNum;
        this.Owned = _isOwned;
        this.CiId = _ciId;
    }
}
