/*
 * Serializable message record. id defaults to -1, and every string and the point ID list start
 * non-null, so a fresh instance has no null fields.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class PushMessage
{
    public long time;

    public long id = -1;
    public string userId = string.Empty;
    public string userName = string.Empty;
    public string img = string.Empty;
    public string title = string.Empty;
    public string content = string.Empty;
    public bool isRead;
    public bool isDelete;
    public bool isChoose;
    public int type;

    public List<string> pointIdList = new List<string>();


    public string name = string.Empty;
    public string intro = string.Empty;
    public string imgUrl = string.Empty;
    public string goodsUrl = string.Empty;
}
