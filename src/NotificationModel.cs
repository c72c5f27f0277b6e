/*
 * Holds the fields shared by all notification kinds; SetDataReal fills only identity, type, text
 * and time, leaving Status, View and Claim untouched.
 */
using System;


public class NotificationModel
{
    public int Id { get; set; }
    public int Type { get; set; }
    public string Content { get; set; }
    public DateTime Time { get; set; }
    public int Status { get; set; }
    public int View { get; set; }
    public int Claim { get; set; }

    public void SetDataReal(int id, int type, string content, DateTime time)
    {
        this.Id = id;
        this.Type = type;
        this.Content = content;
        this.Time = time;
    }


}
