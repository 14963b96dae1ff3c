/*
 * Returns a new list of the rows whose activityId equals groupId, in list order. The list is empty
 * when none match and is never null.
 */
using System.Collections.Generic;

public class ConfigPowerActivityParticular : ConfigBase<PowerActivityParticularInfo>
{
    public List<PowerActivityParticularInfo> GetInfoListByGroupId(long groupId)
    {
        List<PowerActivityParticularInfo> infos = new List<PowerActivityParticularInfo>();
        for (int i=0;i<m_infoList.Count;++i)
        {
            if(m_infoList[i].activityId == groupId)
            {
                infos.Add(m_infoList[i]);
            }
        }
        return infos;
    }
}
