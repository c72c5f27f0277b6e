using System;

/// <summary>
/// Notice entry; the two SetData overloads differ in whether View and PCId are set.
/// </summary>
public class NoticeModel : NotificationModel
{
    public string ImgUrl { get; set; }
    public int PCId { get; set; }


    /// <summary>
    /// Notice mail
    /// </summary>
    /// <param name="id"></param>
    /// <param name="type"></param>
    /// <param name="content"></param>
    /// <param name="imgUrl"></param>
    /// <param name="time"></param>
    /// <param name="status"></param>
    public void SetData(int id, int type, string content, string imgUrl, DateTime time, int status)
    {
        this.Id = id;
        this.Type = type;
        this.Content = content;
        this.ImgUrl = imgUrl;
        this.Time = time;
        this.Status = status;
    }
    /// <summary>
    /// Notice Mail
    /// </summary>
    /// <param name="id"></param>
    /// <param name="type"></param>
    /// <param name="content"></param>
    /// <param name="imgUrl"></param>
    /// <param name="time"></param>
    /// <param name="status"></param>
    public void SetData(int id, int type, string content, string imgUrl, DateTime time, int status, int pcId)
    {
        this.Id = id;
        this.Type = type;
        this.Content = content;
        this.ImgUrl = imgUrl;
        this.Time = time;
        this.Status = status;
        // View is set from status, not from a separate argument, so a notice counts as viewed
        // exactly when its status says so.
        this.View = status;
        this.PCId = pcId;
    }

}
