/*
 * Holds the signed-in player's profile and turns server JSON into it. SetValue fills account
 * fields, while SetData fills progress, job, inventory slots and the friend list from SimpleJSON
 * arrays. Both record the guest flag in PlayerPrefs. SetData lays Items out as a grid of owned,
 * empty and locked slots, which GetItemCount, ResetItemSlotType and RemoveItem then read or change
 * along with CurrentItemHead and CurrentItemHand. Nothing here fills the four notice lists;
 * SortNotification merges them into Notifications, newest first.
 */
using UnityEngine;
using SimpleJSON;
using System;
using System.Collections.Generic;

public class CustomerModel {

    /// <summary>
    /// Signature of the callback SetData runs once the friend list is rebuilt.
    /// </summary>
    public delegate void SetValueCallback();

    /// <summary>
    /// Every list starts empty so SetData, SortNotification and the lookups can Clear, Add and
    /// iterate without null checks. Id, Level and JobId start at -1 and IsGuest at 1 until SetValue
    /// or SetData overwrite them.
    /// </summary>
    public CustomerModel()
    {
        this.Id = -1;
        Notifications = new List<NotificationModel>();
        Albums = new JArray();
        Friends = new List<FriendModel>();
        Items = new List<ItemModel>();
        GalnotorType = 0;
        Level = -1;
        JobId = -1;
        ListFriendRequest = new List<FriendRequestModel>();
        ListNotice = new List<NoticeModel>();
        ListRealPrize = new List<RealPrizeModel>();
        ListMessage = new List<MessageModel>();
        IsGuest = 1;
    }

    public int Id
    {
        get;
        set;
    }

    public string FullName
    {
        get;
        set;
    }

    public string NickName
    {
        get;
        set;
    }

    public string FirstName
    {
        get;
        set;
    }

    public string LastName
    {
        get;
        set;
    }

    public string Birthday
    {
        get;
        set;
    }

    public int Gender
    {
        get;
        set;
    }

    public string Mobile
    {
        get;
        set;
    }

    public string Email
    {
        get;
        set;
    }

    public float Credits
    {
        get;
        set;
    }

    public int IsGuest
    {
        get;
        set;
    }

    public string Password
    {
        get;
        set;
    }

    public string FacebookId
    {
        get;
        set;
    }

    public List<NotificationModel> Notifications
    {
        get;
        set;
    }

    public List<FriendRequestModel> ListFriendRequest
    {
        get;
        set;
    }

    public List<NoticeModel> ListNotice
    {
        get;
        set;
    }

    public List<RealPrizeModel> ListRealPrize
    {
        get;
        set;
    }

    public List<MessageModel> ListMessage
    {
        get;
        set;
    }

    public int RemainNoticeNumber
    {
        get;
        set;
    }

    public JArray Albums
    {
        get;
        set;
    }

    public Sprite Avatar
    {
        get;
        set;
    }

	public List<FriendModel> Friends
	{
		get;
		set;
	}
	
	public int Rank
	{
		get;
		set;
	}

    public double SumScore
	{
		get;
		set;
	}

    public int JobId
    {
        get;
        set;
    }

    public string JobName
    {
        get;
        set;
    }

    public int JobLevel
    {
        get;
        set;
    }

    public int Level
    {
        get;
        set;
    }

	public float Exp
    {
        get;
        set;
    }

    public float WeekRP
    {
        get;
        set;
    }

    public float NextLevelExp
    {
        get;
        set;
    }

    public float CurrentLevelExp
    {
        get;
        set;
    }

    public int Hp
    {
        get;
        set;
    }

    public int MaxHp
    {
        get;
        set;
    }

    public Int64 Jelly
    {
        get;
        set;
    }

    public List<ItemModel> Items
    {
        get;
        set;
    }

    /// <summary>
    /// Counts only slots holding a real item (SlotType 0 or 1); empty and locked placeholders are
    /// skipped, so this is not Items.Count.
    /// </summary>
    public int ItemsCount
    {
        get
        {
            return GetItemCount();
        }
    }

    public int ItemCapacity
    {
        get;
        set;
    }

    public int CurrentItemHead
    {
        get;
        set;
    }

    public int CurrentItemHand
    {
        get;
        set;
    }

    public int GalnotorType
    {
        get;
        set;
    }

    /// <summary>
    /// Fills account fields. _birthday and _email must not be null because Equals is called on
    /// them, and the literal text "null" is stored as an empty string.
    /// </summary>
    public void SetValue(int _id, string _nickname, string _birthday, int _gender, string _email, string _facebookId, int _isGuest, string _password)
    {
        this.Id = _id;
        NickName = _nickname;
        Birthday = !_birthday.Equals("null") ? _birthday : string.Empty;
        Gender = _gender;
        Email = !_email.Equals("null") ? _email : string.Empty;
        FacebookId = _facebookId;
        IsGuest = _isGuest;
        Password = _password;

        // Persists the flag as 1 only when IsGuest is exactly 1; any other value, say 2, is
        // written as 0.
        if (IsGuest == 1) {
            PlayerPrefs.SetInt("isGuest", 1);
        } else {
            PlayerPrefs.SetInt("isGuest", 0);
        }
    }

    public void SetNickname(string _nickname)
    {
        NickName = _nickname;
    }

    public void SetAvatar(Sprite _avatar)
    {
        this.Avatar = _avatar;
    }

    /// <summary>
    /// Fuller form of SetValue that also sets names, mobile and credits; _mobile must also be
    /// non-null and has "null" mapped to empty.
    /// </summary>
    public void SetValue(int _id, string _firstName, string _lastName, string _fullname, string _nickname, string _birthday, int _gender, string _mobile, string _email, float _credits, string _facebookId, int _isGuest, string _password)
    {
        this.Id = _id;
        FirstName = _firstName;
        LastName = _lastName;
        FullName = _fullname;
        NickName = _nickname;
        Birthday = !_birthday.Equals("null") ? _birthday : string.Empty;
        Gender = _gender;
        Mobile = !_mobile.Equals("null") ? _mobile : string.Empty;
        Email = !_email.Equals("null") ? _email : string.Empty;
        Credits = _credits;
        FacebookId = _facebookId;
        IsGuest = _isGuest;
        Password = _password;

        if (IsGuest == 1) {
            PlayerPrefs.SetInt("isGuest", 1);
        } else {
            PlayerPrefs.SetInt("isGuest", 0);
        }
    }

    /// <summary>
    /// Copies progress stats, then rebuilds Items and Friends from the JSON arrays; _job must carry
    /// job_id, job_des and end_level. The callback runs synchronously once friends are in place,
    /// before the guest flag at the end is written to PlayerPrefs.
    /// </summary>
    public void SetData(string _fullname, string _nickname, int _level, float _exp, float _weekRP, float _currentLevelExp, float _nextLevelExp, int _hp, int _maxHp, Int64 _credits, Int64 _jelly, JArray _notifications, JArray _albums, Sprite _avatar, JArray _friends, int _rank, JArray _items, int _itemCapacity, int _galnotorType, JObject _job, SetValueCallback callback, int _isGuest)
    {
        this.FullName = _fullname;
        this.NickName = _nickname;
        this.Level = _level;
		this.Exp = _exp;
        this.WeekRP = _weekRP;
        this.NextLevelExp = _nextLevelExp;
        this.CurrentLevelExp = _currentLevelExp;
        this.Hp = _hp;
        this.MaxHp = _maxHp;
        this.Credits = _credits;
        this.Jelly = _jelly;
        this.Albums = _albums;
        this.Avatar = _avatar;
		this.Rank = _rank;
        this.JobId = _job["job_id"].AsInt;
        this.JobName = _job["job_des"];
        this.JobLevel = _job["end_level"].AsInt;

        this.GalnotorType = _galnotorType;
        this.IsGuest = _isGuest;
        this.ItemCapacity = _itemCapacity;

        // Head and hand selections reset to -1 so they stay -1 when no item in the array is
        // flagged as current.
        this.Items.Clear();
        this.CurrentItemHead = -1;
        this.CurrentItemHand = -1;

        // Builds ItemCapacity + 2 slots: real items, then empty slots (SlotType 2) up to capacity,
        // then two locked slots (SlotType 3). With capacity 4 and 2 items, indexes 0-1 hold items,
        // 2-3 are empty and 4-5 are locked; items beyond capacity are dropped.
        for (int i = 0; i < ItemCapacity + 2; i++)
        {
            ItemModel model = new ItemModel();
            if (i < ItemCapacity)
            {
                if (i < _items.Count)
                {
                    int slotType = 0;
                    // An item flagged current_item becomes the hand (item_type 1) or head
                    // (item_type 0) selection and gets SlotType 1; if several share a type, the
                    // last one wins. Other items keep SlotType 0.
                    if (_items[i]["current_item"].AsInt == 1)
                    {
                        if (_items[i]["item_type"].AsInt == 1)
                        {
                            CurrentItemHand = _items[i]["item_id"].AsInt;
                            slotType = 1;
                        }
                        else if (_items[i]["item_type"].AsInt == 0)
                        {
                            CurrentItemHead = _items[i]["item_id"].AsInt;
                            slotType = 1;
                        }
                    }

                    double price = 0;
                    int priceUnit = 0;
                    bool isMerchantItems;
                    // Price comes from gs_price for the ITEM category and is a fixed 4000 Jelly
                    // for VIRTUAL. Any other category keeps price 0 with unit 0 and is marked as a
                    // merchant item.
                    if (_items[i]["category"].AsInt == (int)ItemCategoryEnum.ITEM) {
                        price = _items[i]["gs_price"].AsDouble;
                        priceUnit = _items[i]["gs_price_unit"].AsInt;
                        isMerchantItems = false;
                    } else if (_items[i]["category"].AsInt == (int)ItemCategoryEnum.VIRTUAL) {
                        price = 4000;
                        priceUnit = (int)E_CurrencyType.Jelly;
                        isMerchantItems = false;
                    } else {
                        isMerchantItems = true;
                    }
                    // Owned is passed as 1 for every inventory entry.
                    model.SetData(_items[i]["item_id"].AsInt, _items[i]["item_name"], _items[i]["effect_des"], _items[i]["item_type"].AsInt,
                        _items[i]["item_des"], price, priceUnit,
                        slotType, _items[i]["level_require"].AsInt, isMerchantItems, _items[i]["category_str"], _items[i]["rarity_str"],
                        _items[i]["category"].AsInt, _items[i]["rarity"].AsInt, 1, _items[i]["ci_id"].AsInt);
                }
                else
                {
                    // Empty placeholder: Id -1, price -1 and SlotType 2, so GetItemCount ignores
                    // it.
                    model.SetData(-1, string.Empty, string.Empty, -1, string.Empty, -1f, 0, 2, 0, false);
                }
            }
            else
            {
                model.SetData(-1, string.Empty, string.Empty, -1, string.Empty, -1f, 0, 3, 0, false);
            }
            Items.Add(model);
        }

        this.Friends.Clear();
        // With no friends the callback fires right away; otherwise it fires inside the loop when
        // the last friend is added, so it runs exactly once either way.
        if (_friends.Count == 0)
        {
            callback();
        }
        else
        {
            for (int i = 0; i < _friends.Count; i++)
            {
                FriendModel model = new FriendModel();
                string avatar = _friends[i]["avatar"];

                JArray itemJArray = _friends[i]["current_items"].AsArray;
                int head = -1;
                int hand = -1;
                // Scans the friend's equipped items: item_type 0 sets head and 1 sets hand, the
                // last match of each wins, and -1 means nothing of that type is equipped.
                for (int j = 0; j < itemJArray.Count; j++)
                {
                    int id = itemJArray[j]["item_id"].AsInt;
                    if (itemJArray[j]["item_type"].AsInt == 0)
                    {
                        head = id;
                    }
                    else if (itemJArray[j]["item_type"].AsInt == 1)
                    {
                        hand = id;
                    }
                }

                // Number is the 1-based position in the array, and Type 1 marks the entry as
                // weekly ranking per FriendModel's type table; the avatar is kept as a URL, not a
                // sprite.
                model.SetData(_friends[i]["customer_id"].AsInt, i + 1, _friends[i]["level"].AsInt, avatar, _friends[i]["nickname"],
                    _friends[i]["exp_week"].AsDouble,
                    _friends[i]["job"]["job_id"].AsInt, false, _friends[i]["galnotor_type"].AsInt, head, hand, false, 1);
                this.Friends.Add(model);
                if (Friends.Count == _friends.Count)
                {
                    callback();
                }
            }
        }

        if (IsGuest == 1) {
            PlayerPrefs.SetInt("isGuest", 1);
        } else {
            PlayerPrefs.SetInt("isGuest", 0);
        }
    }

    public void AddFriendWithAvatar(int customerId, string url, int index, SimpleJSON.JObject json, int numberFriend, SetValueCallback callback)
    {
        FriendModel model = new FriendModel();
        JArray itemJArray = json["current_items"].AsArray;
        int head = -1;
        int hand = -1;
        for (int j = 0; j < itemJArray.Count; j++)
        {
            int id = itemJArray[j]["item_id"].AsInt;
            if (itemJArray[j]["item_type"].AsInt == 0)
            {
                head = id;
            }
            else if (itemJArray[j]["item_type"].AsInt == 1)
            {
                hand = id;
            }
        }
    }

    public int GetItemCount()
    {
        int count = 0;
        for (int i = 0; i < Items.Count; i++)
        {
            if (Items[i].SlotType == 0 || Items[i].SlotType == 1)
            {
                count++;
            }
        }

        return count;
    }

    /// <summary>
    /// Demotes every SlotType 1 item whose Id matches neither CurrentItemHand nor CurrentItemHead
    /// back to 0, keeping the used marks in step with those selections after they change.
    /// </summary>
    public void ResetItemSlotType()
    {
        for (int i = 0; i < Items.Count; i++)
        {
            if (Items[i].SlotType == 1)
            {
                if (Items[i].Id != CurrentItemHand && Items[i].Id != CurrentItemHead)
                {
                    Items[i].SlotType = 0;
                }
            }
        }
    }

    /// <summary>
    /// Removes the last entry whose Id matches, so the list shrinks instead of leaving an empty
    /// slot. itemId must be present; otherwise index stays -1 and RemoveAt throws
    /// ArgumentOutOfRangeException.
    /// </summary>
    public void RemoveItem(int itemId)
    {
        int index = -1;
        for (int i = 0; i < Items.Count; i++)
        {
            if (Items[i].Id == itemId)
            {
                index = i;
            }
        }
        Items.RemoveAt(index);
    }

    /// <summary>
    /// Rebuilds Notifications from notices, friend requests, real prizes and messages in that
    /// order, then sorts the merged list by time.
    /// </summary>
    public void SortNotification()
    {
        Notifications.Clear();
        for (int i = 0;i < ListNotice.Count;i++)
        {
            Notifications.Add(ListNotice[i]);
        }
        for (int i = 0; i < ListFriendRequest.Count; i++)
        {
            Notifications.Add(ListFriendRequest[i]);
        }
        for (int i = 0; i < ListRealPrize.Count; i++)
        {
            Notifications.Add(ListRealPrize[i]);
        }
        for (int i = 0; i < ListMessage.Count; i++)
        {
            Notifications.Add(ListMessage[i]);
        }

        SortNotificationByDate();
    }

    /// <summary>
    /// Sorts newest first: for each i it swaps in any later entry whose time is at or after the one
    /// at position i. Times 1, 3, 2 become 3, 1, 2 on the first pass and 3, 2, 1 on the second.
    /// Equal times are swapped too, so ties do not keep the merge order.
    /// </summary>
    void SortNotificationByDate()
    {
        for (int i = 0; i < Notifications.Count - 1; i++)
        {
            for (int j = i; j < Notifications.Count; j++)
            {
                if (Notifications[i].Time.CompareTo(Notifications[j].Time) <= 0)
                {
                    NotificationModel notification = Notifications[i];
                    Notifications[i] = Notifications[j];
                    Notifications[j] = notification;
                }
            }
        }
    }

    /// <summary>
    /// Linear search of Friends by Id; returns false when the list is empty.
    /// </summary>
    public bool CheckFriend(int friendId)
    {
        for (int i = 0; i < Friends.Count; i++)
        {
            if (Friends[i].Id == friendId)
            {
                return true;
            }
        }
        return false;
    }
}
