/*
 * Holds one server-sent activity entry, filled by Decode from a Hashtable under the keys "type",
 * "dot", "path", "status", "end_time" and "reward_end_time". A null table leaves every field as it
 * was. HasRedPoint wraps the decoded "dot" flag, which callers may also change locally.
 */
using System.Collections;

public class CMSActivityData
{
    //消息来源类型
    public string type;
    //默认显示在左侧导航栏的图片
    public string path;
    //活动是否开启
    public bool status;
    //活动结束时间
    public long endTime;
    //兑换结束时间
    public long rewardEndTime;
    //红点显示
    private bool _dot;

    public bool HasRedPoint
    {
        get { return _dot; }
        set { _dot = value; }
    }
    
    public void Decode(Hashtable data)
    {
        if (data == null)
        {
            return;
        }
        DB.DatabaseTools.UpdateData(data, "type", ref type);
        DB.DatabaseTools.UpdateData(data, "dot", ref _dot);
        DB.DatabaseTools.UpdateData(data, "path", ref path);
        DB.DatabaseTools.UpdateData(data, "status", ref status);
        DB.DatabaseTools.UpdateData(data, "end_time", ref endTime);
        DB.DatabaseTools.UpdateData(data, "reward_end_time", ref rewardEndTime);
    }
}
