/*
 * Holds the prefab and sprite tables for items, ranks, trophies and item frames, and maps item ids
 * to back-piece indices. Each getter indexes its array directly, so an id outside the array throws
 * IndexOutOfRangeException.
 */
using UnityEngine;

public class ItemPanelManager : MonoBehaviour
{

    public GameObject[] Items;
    public GameObject[] ItemBacks;
    public Sprite[] SprItems;
    public Sprite[] SprRanks;
    public Sprite[] SprTrophies;
    public Sprite[] SprNormalItemFrames;
    public Sprite[] SprRareItemFrames;
    public Sprite[] SprSuperItemFrames;
    public Sprite[] SprMItemFrames;
    public GameObject[] MinigameItems;
    public GameObject[] MinigameItemBacks;


    

    public Sprite GetSpriteItem(int itemId)
    {
        return SprItems[itemId];
    }

    public Sprite GetSpriteRank(int rankId)
    {
        return SprRanks[rankId];
    }

    public Sprite GetSpriteTrophy(int trophyId)
    {
        return SprTrophies[trophyId];
    }

    /// <summary>
    /// All four frame getters ignore isMerchant; only type selects the sprite.
    /// </summary>
    public Sprite GetItemFrames(int type,bool isMerchant)
    {
        return SprNormalItemFrames[type];
    }

    public Sprite GetRareItemFrames(int type, bool isMerchant)
    {
        return SprRareItemFrames[type];
    }

    public Sprite GetSuperItemFrames(int type, bool isMerchant)
    {
        return SprSuperItemFrames[type];
    }

    public Sprite GetMerchItemFrames(int type, bool isMerchant)
    {
        return SprMItemFrames[type];
    }

    /// <summary>
    /// Seven specific item ids map to indices 0 to 6 in ItemBacks, and any other id gives -1, which
    /// EquipItem and UnEquipItem treat as no back piece. For example, ITEM_SUPERMAN_TOP_ID returns
    /// 2.
    /// </summary>
    public int GetBackItemId(int AccId)
    {
        switch (AccId)
        {
            case GalnotorConstant.ITEM_ZEUS_LIGHTING_ID:
                return 0;
            case GalnotorConstant.ITEM_BATMAN_TOP_ID:
                return 1;
            case GalnotorConstant.ITEM_SUPERMAN_TOP_ID:
                return 2;
            case GalnotorConstant.ITEM_DEADPOOL_ACC_ID:
                return 3;
            case GalnotorConstant.ITEM_FLASH_ACC_ID:
                return 4;
            case GalnotorConstant.ITEM_ROBIN_ACC_ID:
                return 5;
            case GalnotorConstant.ITEM_SPIDER_ACC_ID:
                return 6;
            default:
                return -1;
        };

    }
}
