/*
 * Holds one discount's data. SetValue also derives shortened display forms: names over 20
 * characters, and descriptions or types over 40, are cut by UIUtility.SubString and get "..."
 * appended, while shorter ones are copied unchanged.
 */
using System;
using UnityEngine;

public class ResPageDiscountModel
{

	public int Id { get; set; }
	public string Name { get; set; }
	public Texture2D Avatar;
	public string AvatarUrl { get; set; }
	public float Credits { get; set; }
	public string Type { get; set; }
	public string Description { get; set; }
	public TimeSpan Time { get; set; }
	public string Location { get; set; }

	public string ShortName { get; set; }
	public string ShortDescription { get; set; }
	public string ShortType { get; set; }

	public string DefaultTC { get; set; }
	public string SpecialTC { get; set; }

	public void SetValue(int _id, string _name, Texture2D _avatar, float _credits, string _location, TimeSpan _time, string _type, string _description, string _defaultTC, string _specialTC)
	{
		Id = _id;
		Name = _name;
		// For example, a 25-character name becomes the SubString result for 20 plus "...", and a
		// 20-character name is kept whole. A null _name, _description or _type throws here or at
		// the later Length checks.
		if (_name.Length > 20)
		{
			ShortName = PersistentSingleton<UIUtility>.Instance.SubString(_name, 20, false) + "...";
		} else
		{
			ShortName = Name;
		}
		Avatar = _avatar;
		Credits = _credits;
		Type = _type;
		Description = _description;
		if (_description.Length > 40)
		{
			ShortDescription = PersistentSingleton<UIUtility>.Instance.SubString(_description, 40, true) + "...";
		} else
		{
			ShortDescription = Description;
		}
		if (_type.Length > 40)
		{
			ShortType = PersistentSingleton<UIUtility>.Instance.SubString(_type, 40, true) + "...";
		} else
		{
			ShortType = Type;
		}
		Time = _time;
        Location = _location;
        DefaultTC = _defaultTC;
        SpecialTC = _specialTC;
    }
}
