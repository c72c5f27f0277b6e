/*
 * Holds one entry of a friend or ranking list: identity, level, weekly RP, job, appearance type,
 * and the ids of the equipped head and hand items. CustomerModel.SetData builds these from friend
 * JSON with the URL overload, passing the array position as Number and Type 1. The two SetData
 * overloads set the same fields and differ only in the form the avatar takes.
 */
using UnityEngine;

public class FriendModel
{
    public FriendModel()
    {

    }

    public int Id
    {
        get;
        set;
    }

    /// <summary>
    /// Display position; CustomerModel fills it with the 1-based index in the friend array.
    /// </summary>
    public int Number
    {
        get;
        set;
    }

    public int Level {
        get;
        set;
    }

    public Sprite Avatar
    {
        get;
        set;
    }

    public string AvatarUrl 
    {
        get;
        set;
    }

    public string Name
    {
        get;
        set;
    }

    /// <summary>
    /// Neither SetData overload writes Credits, so it stays 0 unless it is set directly.
    /// </summary>
    public double Credits
    {
        get;
        set;
    }

	public double WeekRP
	{
		get;
		set;
	}

    public bool IsYour
    {
        get;
        set;
    }

    public int JobId
    {
        get;
        set;
    }

    public bool IsPrevWeek
    {
        get;
        set;
    }

    public int GalnotorType {
        get;
        set;
    }

    /// <summary>
    /// Equipped item ids, -1 when CustomerModel found no item of that type.
    /// </summary>
    public int CurrentHeadItemId {
        get;
        set;
    }

    public int CurrentHandItemId {
        get;
        set;
    }

    //Type 0:Current UserLevel
    //type 1:Weekly Ranking
    //type 2:Sumary Ranking
    public int Type {
        get;
        set;
    }

    /// <summary>
    /// URL overload: sets AvatarUrl and leaves Avatar as it was.
    /// </summary>
    public void SetData(int _id, int _number, int _level, string _avatarUrl, string _name, double _weekRP, int _jobId, bool _isPrevWeek, int _galnotorType, int _currentHeadItemId, int _currentHandItemId, bool _isYour, int _type)
    {
        this.Id = _id;
        this.Number = _number;
        this.Level = _level;
        this.AvatarUrl = _avatarUrl;
        this.Name = _name;
        this.WeekRP = _weekRP;
        this.IsYour = _isYour;
        this.JobId = _jobId;
        this.IsPrevWeek = _isPrevWeek;
        this.GalnotorType = _galnotorType;
        this.CurrentHeadItemId = _currentHeadItemId;
        this.CurrentHandItemId = _currentHandItemId;
        this.Type = _type;
    }

    /// <summary>
    /// Sprite overload: sets Avatar and leaves AvatarUrl as it was.
    /// </summary>
    public void SetData(int _id, int _number, int _level, Sprite sprite, string _name, double _weekRP, int _jobId, bool _isPrevWeek, int _galnotorType, int _currentHeadItemId, int _currentHandItemId, bool _isYour, int _type) {
        this.Id = _id;
        this.Number = _number;
        this.Level = _level;
        this.Avatar = sprite;
        this.Name = _name;
        this.WeekRP = _weekRP;
        this.IsYour = _isYour;
        this.JobId = _jobId;
        this.IsPrevWeek = _isPrevWeek;
        this.GalnotorType = _galnotorType;
        this.CurrentHeadItemId = _currentHeadItemId;
        this.CurrentHandItemId = _currentHandItemId;
        this.Type = _type;
    }
}
