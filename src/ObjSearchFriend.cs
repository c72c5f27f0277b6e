/*
 * Fills one search-result row: name, avatar with a default for null, job star banded like the
 * friend rows (3 or less, 4 to 6, 7 and up), level, and the add button tint, then stores the model
 * for later reads.
 */
using UnityEngine;
using UnityEngine.UI;
using BestHTTP;
using System.Xml.Serialization;
using TMPro;
using BestHTTP.Caching;

public class ObjSearchFriend : MonoBehaviour
{
	public Text txtName;
	public Image imgAvatar;
	public Image imgJobLevel;
	public TextMeshProUGUI txtLevel;
	public Image btnAdd;
	public Sprite[] sprJobLevels;
	public Sprite defaultAvatar;

	public SearchFriendModel Model { get; set;}

	public void SetValue(SearchFriendModel model)
	{
		SetValue (model.Id, model.Name, model.Avatar, model.JobId, model.Level, model);
	}

	public void SetValue(int _id, string _name, Sprite _avatar, int _jobId, int _level, SearchFriendModel _model)
	{
		txtName.text = _name;
		imgAvatar.sprite = _avatar == null ? defaultAvatar : _avatar;
		if (_jobId <= 3)
		{
			imgJobLevel.sprite = sprJobLevels[0];
		}
		else if (_jobId <= 6)
		{
			imgJobLevel.sprite = sprJobLevels[1];
		}
		else
		{
			imgJobLevel.sprite = sprJobLevels[2];
		}

		txtLevel.text = _level.ToString();
		// Existing friends get a grey add button, everyone else white.
		btnAdd.color = PersistentSingleton<GlobalManager>.Instance.Customer.CheckFriend(_id) ? new Color32(0x5A,0x5A,0x5A, 255) : new Color32(255,255,255, 255);
		Model = _model;
	}
}
