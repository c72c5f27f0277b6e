using UnityEngine;
using System;

/// <summary>
/// Holds a personal message; CmId is stored alongside the base fields and SetData overwrites every
/// field it takes.
/// </summary>
public class MessageModel : NotificationModel
{
    public string Header { get; set; }
    public string Message { get; set; }
    public int CmId { get; set; }
    /// <summary>
    /// Message Mail 
    /// </summary>
    /// <param name="id"></param>
    /// <param name="type"></param>
    /// <param name="content"></param>
    /// <param name="header"></param>
    /// <param name="message"></param>
    /// <param name="time"></param>
    public void SetData(int id, int type, string content, string header, string message, DateTime time, int view, int cmId)
    {
        this.Id = id;
        this.Type = type;
        this.Content = content;
        this.Header = header;
        this.Message = message;
        this.Time = time;
        this.View = view;
        // View is taken as given here, unlike NoticeModel's second overload which copies it from
        // status.
        this.CmId = cmId;
    }
}
