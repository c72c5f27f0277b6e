/*
 * Plain holder for one friend-search result; SetData copies all five values at once, overwriting
 * whatever the object held before.
 */
using UnityEngine;
using TMPro;

public class SearchFriendModel {

    public int Id { get; set; }
    public string Name { get; set; }
    public Sprite Avatar { get; set; }
    public int JobId { get; set; }
    public int Level { get; set; }


    public void SetData(int _id, string _name, Sprite _avatar, int _jobId, int _level) {
        this.Id = _id;
        this.Name = _name;
        this.Avatar = _avatar;
        this.JobId = _jobId;
        this.Level = _level;
    }

}
