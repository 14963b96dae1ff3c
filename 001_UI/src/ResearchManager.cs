/*
 * Reads the running research from the job manager's research jobs. CurrentResearch builds a fresh
 * TechLevel from the first job that isn't finished, and GetJobId reads that TechLevel's job id.
 */
using System.Collections;
using System.Collections.Generic;

/// <summary>The player's research: the one running now (the research job), and its job.</summary>
public class ResearchManager
{
    private static ResearchManager _inst;

    public static ResearchManager inst
    {
        get
        {
            if (_inst == null)
            {
                _inst = new ResearchManager();
            }
            return _inst;
        }
    }

    /// <summary>The research being studied; null when the university is idle.</summary>
    public TechLevel CurrentResearch
    {
        get
        {
            // The first unfinished job in the dictionary's enumeration order wins; a job whose
            // data isn't a Hashtable gives an empty research id.
            foreach (KeyValuePair<long, JobHandle> kvp in JobManager.Instance.GetJobDictByClass(JobEvent.JOB_RESEARCH))
            {
                if (kvp.Value.IsFinished())
                    continue;
                Hashtable data = kvp.Value.Data as Hashtable;
                TechLevel tech = new TechLevel();
                tech.JobId = kvp.Key;
                tech.ResearchId = data == null || data["research_id"] == null ? string.Empty : data["research_id"].ToString();
                // The level is cast to int, with 0 passed as the fallback value.
                tech.Level = (int)Utils.TryParseLong(data, "level", 0);
                return tech;
            }
            return null;
        }
    }

    public long GetJobId(TechLevel tech)
    {
        // A null tech gives job id 0.
        return tech == null ? 0 : tech.JobId;
    }
}
