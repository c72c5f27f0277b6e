/*
 * Holds one outlet's discount offer for display: identifiers, text, credit cost, distance,
 * remaining time, status, a map location and an avatar image. Each SetData overload writes every
 * shared field in one call. The two differ only in whether the avatar arrives as a Sprite or as a
 * raw Texture2D, and each fills a different avatar property.
 */
using System;
using UnityEngine;

public class DiscountModel
{
	public DiscountModel()
	{

	}

	public int OutletId
	{
		get;
		set;
	}

	public int DiscountId
	{
		get;
		set;
	}

	public string OutletName
	{
		get;
		set;
	}

	public string Type
	{
		get;
		set;
	}

	public string AvatarUrl
	{
		get;
		set;
	}

	public string Description
	{
		get;
		set;
	}

	public int Credit
	{
		get;
		set;
	}

	public float Distance
	{
		get;
		set;
	}

	/// <summary>
	/// Stored as passed to SetData; nothing here counts it down.
	/// </summary>
	public TimeSpan RemainTime
	{
		get;
		set;
	}

	public int Status
	{
		get;
		set;
	}

	public bool IsFeature
	{
		get;
		set;
	}

    public GoogleMapLocation Location {
        get;
        set;
    }

    public Sprite Avatar
    {
        get;
        set;
    }

    public Texture2D AvatarRaw {
        get;
        set;
    }

    public bool HasDiscount {
        get;
        set;
    }

    /// <summary>
    /// Sprite form: sets Avatar and leaves AvatarRaw as it was, so a model filled this way has no
    /// raw texture unless it is set separately.
    /// </summary>
    public void SetData (int _outletId, int _discountId, string _name, string _type, string _avatarUrl, Sprite _avatar, string _description, int _credit,
        float _distance, TimeSpan _timeSpan, int _status, bool _isFeature, GoogleMapLocation _location, bool _hasDiscount) {
        this.OutletId = _outletId;
        this.DiscountId = _discountId;
        this.OutletName = _name;
        this.Type = _type;
        this.Avatar = _avatar;
        this.AvatarUrl = _avatarUrl;
        this.Description = _description;
        this.Credit = _credit;
        this.Distance = _distance;
        this.RemainTime = _timeSpan;
        this.Status = _status;
        this.IsFeature = _isFeature;
        this.Location = _location;
        this.HasDiscount = _hasDiscount;
    }

    /// <summary>
    /// Texture2D form: sets AvatarRaw and leaves Avatar untouched, so code that reads Avatar gets
    /// nothing from this overload.
    /// </summary>
    public void SetData (int _outletId, int _discountId, string _name, string _type, string _avatarUrl, Texture2D _avatar, string _description, int _credit,
        float _distance, TimeSpan _timeSpan, int _status, bool _isFeature, GoogleMapLocation _location, bool _hasDiscount) {
        this.OutletId = _outletId;
        this.DiscountId = _discountId;
        this.OutletName = _name;
        this.Type = _type;
        this.AvatarRaw = _avatar;
        this.AvatarUrl = _avatarUrl;
        this.Description = _description;
        this.Credit = _credit;
        this.Distance = _distance;
        this.RemainTime = _timeSpan;
        this.Status = _status;
        this.IsFeature = _isFeature;
        this.Location = _location;
        this.HasDiscount = _hasDiscount;
    }
}
