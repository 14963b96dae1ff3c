/*
 * Keeps one shared list of buff records that callers read through KingdomBuffDataList. A record
 * joins it when OnJobDataCreated finds a job whose Data is a KingdomBuffData, and the record takes
 * the job's end time as its finishedTime.
 */
using System.Collections.Generic;

namespace UI.Kingdom
{
    /// <summary>
    /// Holds the kingdom buffs the player currently has (kingdom, alliance, own, heal-troop and return-player buffs).
    /// </summary>
    public class KingdomBuffPayload
    {
        public enum KingdomBuffType
        {
            KINGDOM,
            ALLIANCE,
            INDIVIDUAL,
            HEAL_TROOP,
            BACK_FLOW
        }

        public class KingdomBuffData
        {
            public KingdomBuffType buffType;
            public int buffId;
            public double benefitValue;
            public long finishedTime;
            public object buff;
        }

        private static KingdomBuffPayload _instance;

        public static KingdomBuffPayload Instance
        {
            get
            {
                if (_instance == null)
                    _instance = new KingdomBuffPayload();
                return _instance;
            }
        }

        private List<KingdomBuffData> _kingdomBuffDataList = new List<KingdomBuffData>();

        /// <summary>
        /// Hands out the live list, not a copy, so a caller's changes to it change the list kept
        /// here.
        /// </summary>
        public List<KingdomBuffData> KingdomBuffDataList
        {
            get { return _kingdomBuffDataList; }
        }

        /// <summary>
        /// A job carrying a buff adds it, ending with the job.
        /// </summary>
        public void OnJobDataCreated(long jobID)
        {
            JobHandle job = JobManager.Instance.GetJob(jobID);
            // A null job, or a job whose Data is not a KingdomBuffData, is ignored.
            KingdomBuffData buffData = job != null ? job.Data as KingdomBuffData : null;
            if (buffData == null)
                return;
            buffData.finishedTime = job.EndTime();
            // Removing before adding keeps one entry per record object. A record already in the
            // list moves to the end with its new finish time instead of being listed twice.
            _kingdomBuffDataList.Remove(buffData);
            _kingdomBuffDataList.Add(buffData);
        }
    }
}
