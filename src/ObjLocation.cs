/*
 * Shows one selectable filter entry with a name and a tick mark, and keeps its id, name and chosen
 * flag in step with a SearchItemModel.
 */
using UnityEngine;
using UnityEngine.UI;

public class ObjLocation : MonoBehaviour {

	public Text txtName;
	public Image imgTick;

	public int Id { get; set;}
	public string ObjName { get; set;}

	public RectTransform rect;

	public SearchItemModel searchItemModel;

	public void Awake()
	{
		imgTick.gameObject.SetActive(false);
	}

	public void SetValue(SearchItemModel model)
	{
		SetValue(model.Name, model.Id, model.IsChosen);
		searchItemModel = model;
	}

	public void SetValue(string _name, int _id, bool _isChosen)
	{
		txtName.text = _name;
		Id = _id;
		ObjName = _name;
		imgTick.gameObject.SetActive(_isChosen);	
	}

	// search page, when pick filter -> SetChosen
	public void SetChosen()
	{
		// Flips the chosen flag on the model stored by SetValue(model) and mirrors the new value
		// on the tick.
		searchItemModel.IsChosen = !searchItemModel.IsChosen;
		imgTick.gameObject.SetActive(searchItemModel.IsChosen);
	}
}
