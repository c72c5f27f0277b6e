using UnityEngine;

/// <summary>
/// Prefab and sprite tables indexed by id. Their order must match the ids the server and
/// GetBackItemId use.
/// </summary>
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
        // Indexed directly by item id; an id outside the array throws IndexOutOfRangeException.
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
    /// Maps item ids that have a back piece to their index in ItemBacks, and every other id to -1.
    /// Callers act only when the result is 0 or more, so a new back piece needs both an ItemBacks
    /// entry and a case here.
    /// </summary>
    public int GetBackItemId(int AccId)
    {
        switch (AccId)
        {
            case 18:
                return 0;
            case 50:
                return 1;
            case 52:
                return 2;
            case 65:
                return 3;
            case 63:
                return 4;
            case 73:
                return 5;
            case 67:
                return 6;
            default:
                return -1;
        };

    }
}
