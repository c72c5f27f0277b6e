/*
 * Friend-request notification: SetData fills the inherited NotificationModel fields, builds
 * Content from the sender's name and keeps the sender id in FriendId.
 */
using UnityEngine;
using System;

public class FriendRequestModel : NotificationModel {
    public FriendRequestModel() {

    }

    public int FriendId {
        get;
        set;
    }

    public void SetData(int id, int type, string friendName, DateTime time, int friendId, int status) {
        Id = id;
        Type = type;
        Content = string.Format("You've received a friend request from {0}!", friendName);
        Time = time;
        FriendId = friendId;
        Status = status;
    }

}
