/*
 * Models a prize notification in four kinds, each built by its own setter that also sets
 * PromoDiscount to 0, 1, 2 or 3 so later code can tell them apart. The real-prize and discount
 * setters derive the display text and Status from the expiry string and the claimed flag: Status 0
 * is open, 1 is redeemed and 2 is expired. The two item setters use only the claimed flag. Each
 * setter overwrites only the fields it knows, so an object filled twice may keep values from the
 * earlier fill.
 */
using UnityEngine;
using System;

public class RealPrizeModel : NotificationModel
{
    public int RealPrizeId { get; set; }
    public string Title { get; set; }
    public string Description { get; set; }
    public string ImgUrl { get; set; }
    public string OutletName { get; set; }
    public string ExpireTime { get; set; }
    public int MerchantId { get; set; }
    public int PromoDiscount { get; set; } // 0 = real prize; 1 = promo discount; 2 = item in game; 3 = merchant item (outside game)
    public int Category { get; set; } // item category
    public int Rarity { get; set; } // item rarity
    public int ItemId { get; set; }
    public int ItemType { get; set; }
    public string MerchantName { get; set; }
    /// <summary>
    /// Filled only by the two item setters, which carry a sprite instead of an image URL.
    /// </summary>
    public Sprite ItemImage { get; set; }
    /// <summary>
    /// Holds the customer prize id for real prizes but the promotion code id for discounts.
    /// </summary>
    public int CustomerRealPrizeId { get; set; }

    /// <summary>
    /// Real Prize (Merchant / Single User)
    /// </summary>
    /// <param name="id"></param>
    /// <param name="type"></param>
    /// <param name="realPrizeId"></param>
    /// <param name="title"></param>
    /// <param name="content"></param>
    /// <param name="description"></param>
    /// <param name="imgUrl"></param>
    /// <param name="outletName"></param>
    /// <param name="isClaimed"></param>
    /// <param name="expireTime"></param>
    /// <param name="time"></param>
	public void SetDataReal(
        int id
        , int type
        , int realPrizeId
        , string title
        , string content
        , string description
        , string imgUrl
        , string outletName
        , int isClaimed
        , string expireTime
        , int merchantId
        , DateTime time
        , int view
        , int customerRealPrizeId
    )
    {
        this.Id = id;
        this.Type = type;
        this.RealPrizeId = realPrizeId;

        this.Title = title;
        this.Description = description;
        this.ImgUrl = imgUrl;
        this.OutletName = outletName;
        this.ExpireTime = expireTime;
        // The literal text "null" counts as a missing expiry, because expiry comes in as text. In
        // both cases the line shows the day-count wording with nothing in place of the number, and
        // Status is 0.
        if (expireTime != null && !expireTime.Equals("null"))
        {
            // Only whole days count. A span of 2 days 5 hours shows "2 days left to redeem" with
            // Status 0. A span of 20 hours has Days of 0 and shows Expired with Status 2, as does
            // any negative span.
            TimeSpan timeSpan = PersistentSingleton<UIUtility>.Instance.CountingEndTime(expireTime, true);
            if (timeSpan.Days > 0)
            {
                this.Content = string.Format("{0} \n<color=#FF4830FF>{1} days left to redeem</color>", title, timeSpan.Days);
                this.Status = 0;
            }
            else
            {
                this.Content = string.Format("{0} \n<color=#FF4830FF>Expired</color>", title);
                this.Status = 2;
            }

        }
        else
        {
            this.Content = string.Format("{0} \n<color=#FF4830FF>{1} days left to redeem</color>", title, string.Empty);
            this.Status = 0;
        }
        // Checked last so redemption wins over expiry: a claimed prize that has also expired shows
        // Redeemed with Status 1.
        if (isClaimed == 1)
        {
            this.Content = string.Format("{0} \n<color=#FF4830FF>Redeemed</color>", title);
            this.Status = 1;
        }

        // Claim keeps the raw flag, so any value other than 1 leaves Status at its expiry result.
        this.Claim = isClaimed;
        this.MerchantId = merchantId;
        this.Time = time;
        this.View = view;
        // Marks this as a real prize; the other setters use 1, 2 and 3.
        this.PromoDiscount = 0;
        this.CustomerRealPrizeId = customerRealPrizeId;
    }
    /// <summary>
    /// Promo Discount
    /// </summary>
    /// <param name="id"></param>
    /// <param name="type"></param>
    /// <param name="realPrizeId"></param>
    /// <param name="title"></param>
    /// <param name="content"></param>
    /// <param name="description"></param>
    /// <param name="imgUrl"></param>
    /// <param name="outletName"></param>
    /// <param name="isClaimed"></param>
    /// <param name="expireTime"></param>
    /// <param name="time"></param>
    public void SetDataDiscount(
        int id
        , int type
        , int realPrizeId
        , string title
        , string content
        , string description
        , string imgUrl
        , string outletName
        , int isClaimed
        , string expireTime
        , int merchantId
        , DateTime time
        , int view
        , int promotionCodeId
    )
    {
        this.Id = id;
        this.Type = type;
        this.RealPrizeId = realPrizeId;

        this.Title = title;
        this.Description = description;
        this.ImgUrl = imgUrl;
        this.OutletName = outletName;
        this.ExpireTime = expireTime;
        // Same expiry and claim rules as SetDataReal: a 3-day span reads "3 days left to redeem",
        // and a span under one day reads Expired.
        if (expireTime != null && !expireTime.Equals("null"))
        {
            TimeSpan timeSpan = PersistentSingleton<UIUtility>.Instance.CountingEndTime(expireTime, true);
            if (timeSpan.Days > 0)
            {
                this.Content = string.Format("{0} \n<color=#FF4830FF>{1} days left to redeem</color>", title, timeSpan.Days);
                this.Status = 0;
            }
            else
            {
                this.Content = string.Format("{0} \n<color=#FF4830FF>Expired</color>", title);
                this.Status = 2;
            }

        }
        else
        {
            this.Content = string.Format("{0} \n<color=#FF4830FF>{1} days left to redeem</color>", title, string.Empty);
            this.Status = 0;
        }
        if (isClaimed == 1)
        {
            this.Content = string.Format("{0} \n<color=#FF4830FF>Redeemed</color>", title);
            this.Status = 1;
        }

        this.Claim = isClaimed;
        this.MerchantId = merchantId;
        this.Time = time;
        this.View = view;
        this.PromoDiscount = 1;
        // The promotion code id goes into CustomerRealPrizeId, so code reading that field needs
        // PromoDiscount to know which id it holds.
        this.CustomerRealPrizeId = promotionCodeId;
    }
    /// <summary>
    /// Item in game
    /// </summary>
    /// <param name="id"></param>
    /// <param name="type"></param>
    /// <param name="realPrizeId"></param>
    /// <param name="content"></param>
    /// <param name="description"></param>
    /// <param name="itemImage"></param>
    /// <param name="itemName"></param>
    /// <param name="isClaimed"></param>
    /// <param name="time"></param>
    /// <param name="view"></param>
    /// <param name="category"></param>
    /// <param name="rarity"></param>
    /// <param name="itemId"></param>
    /// <param name="itemType"></param>
    /// <param name="merchantName"></param>
    public void SetDataItem(
        int id
        , int type
        , int realPrizeId
        , string content
        , string description
        , Sprite itemImage
        , string itemName
        , int isClaimed
        , DateTime time
        , int view
        , int category
        , int rarity
        , int itemId
        , int itemType
        , string merchantName)
    {
        this.Id = id;
        this.Type = type;
        this.RealPrizeId = realPrizeId;

        // The title is fixed whatever the input. The item name goes into OutletName and is quoted
        // in the content, so an item named Cap gives You have received: "Cap" followed by Claim
        // now!
        this.Title = "You've received an avatar!";
        this.Description = description;
        this.ItemImage = itemImage;
        this.OutletName = itemName;
        this.Content = string.Format("You have received: \n\"{0}\" \n<color=#FF4830FF>Claim now!</color>", itemName);
        this.Status = 0;
        // There is no expiry on this path, so Status is only ever 0 or 1.
        if (isClaimed == 1)
        {
            this.Content = string.Format("You have received: \n\"{0}\" \n<color=#FF4830FF>Redeemed</color>", itemName);
            this.Status = 1;
        }

        this.Claim = isClaimed;
        this.Category = category;
        this.Rarity = rarity;
        this.Time = time;
        this.View = view;
        this.PromoDiscount = 2;
        this.ItemId = itemId;
        this.ItemType = itemType;
        this.MerchantName = merchantName;


    }
    /// <summary>
    /// Merchant item outside game
    /// </summary>
    /// <param name="id"></param>
    /// <param name="type"></param>
    /// <param name="realPrizeId"></param>
    /// <param name="content"></param>
    /// <param name="description"></param>
    /// <param name="itemImage"></param>
    /// <param name="outletName"></param>
    /// <param name="isClaimed"></param>
    /// <param name="time"></param>
    public void SetDataMerchantItem(
        int id
        , int type
        , int realPrizeId
        , string content
        , string description
        , Sprite itemImage
        , string outletName
        , int isClaimed
        , DateTime time
        , int view
        , int category
        , int rarity
        , int itemId
        , int itemType
        , string merchantName)
    {
        this.Id = id;
        this.Type = type;
        this.RealPrizeId = realPrizeId;

        this.Title = "You've received an avatar!";
        this.Description = description;
        this.ItemImage = itemImage;
        this.OutletName = outletName;
        // Content is used as passed rather than built, and a claim sets Status to 1 without
        // changing the text.
        this.Content = content;
        this.Status = 0;
        if (isClaimed == 1)
        {
            this.Status = 1;
        }

        this.Claim = isClaimed;
        this.Category = category;
        this.Rarity = rarity;
        this.Time = time;
        this.View = view;
        // The value 3 is what tells this apart from SetDataItem, which fills the same set of
        // fields.
        this.PromoDiscount = 3;
        this.ItemId = itemId;
        this.ItemType = itemType;
        this.MerchantName = merchantName;


    }
}
