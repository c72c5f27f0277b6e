/*
 * Holds one search entry; SetData also clears IsChosen, so refilling an entry always unselects it.
 */
using UnityEngine;
using TMPro;

public class SearchItemModel {

    public int Id { get; set; }
    public string Name { get; set; }
    public bool IsChosen { get; set; }


    public void SetData(int _id, string _name) {
        this.Id = _id;
        this.Name = _name;
        this.IsChosen = false;
    }

}
