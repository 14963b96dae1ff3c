/*
 * The record is stored as JSON under a per-player preference key and is read again from storage on
 * every query, so nothing is cached between calls. Both entry points end in Run, which turns step
 * names into TutorialData from DataSource. For example, pipeline steps [a, b, c] with "b" recorded
 * run b and c.
 */
using System.Collections.Generic;

/// <summary>
/// The tutorial pipelines and how far the player got in each (kept by player). CheckTutorial
/// starts, through TutorialManager, the first pipeline the player began and did not finish, from
/// the step recorded; StartPipeline starts one from its first step unless it is finished.
/// </summary>
public class NewTutorial
{
    public const string FINISHED = "finished";
    const string RECORD_KEY = "new_tutorial_record";

    private static NewTutorial _instance;

    public static NewTutorial Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new NewTutorial();
            }
            return _instance;
        }
    }

    private NewTutorialDataSource _dataSource;

    public NewTutorialDataSource DataSource
    {
        get
        {
            // The tutorial data is loaded on first use; the setter can replace it.
            if (_dataSource == null)
                _dataSource = NewTutorialDataSource.Load();
            return _dataSource;
        }
        set { _dataSource = value; }
    }

    /// <summary>A copy of the player's record, to change and hand to SetTutorialProgress.</summary>
    public NewTutorialRecord GetNewRecord()
    {
        NewTutorialRecord record = new NewTutorialRecord();
        // When the stored text does not parse to a Hashtable, the record comes back empty, as if
        // no pipeline had begun.
        System.Collections.Hashtable saved = Utils.Json2Object(PlayerPrefsEx.GetStringByUid(RECORD_KEY, string.Empty), true) as System.Collections.Hashtable;
        if (saved != null)
        {
            foreach (System.Collections.DictionaryEntry entry in saved)
                record.currentProcess[entry.Key.ToString()] = entry.Value == null ? null : entry.Value.ToString();
        }
        return record;
    }

    public void SetTutorialProgress(NewTutorialRecord record)
    {
        // The whole map is written, replacing what was stored, and Save flushes it.
        PlayerPrefsEx.SetStringByUid(RECORD_KEY, Utils.Object2Json(record.currentProcess));
        PlayerPrefsEx.Save();
    }

    /// <summary>The step of the pipeline to show next, "finished", or null when never begun.</summary>
    public string GetRecordPoint(string pipelineName)
    {
        string point;
        return GetNewRecord().currentProcess.TryGetValue(pipelineName, out point) ? point : null;
    }

    public void CheckTutorial()
    {
        // Nothing starts while a tutorial is already running.
        if (TutorialManager.Instance.IsRunning)
            return;
        NewTutorialRecord record = GetNewRecord();
        foreach (KeyValuePair<string, List<string>> cell in DataSource.pipeline)
        {
            string point;
            // Pipelines that were never begun, have an empty point or are finished are skipped.
            if (!record.currentProcess.TryGetValue(cell.Key, out point) || string.IsNullOrEmpty(point) || point == FINISHED)
                continue;
            // A recorded step that is not in the pipeline's list gives -1, so that pipeline is
            // skipped too. Only the first match in the dictionary's enumeration runs.
            int index = cell.Value.IndexOf(point);
            if (index >= 0)
            {
                Run(cell.Value, index);
                return;
            }
        }
    }

    public void StartPipeline(string pipelineName)
    {
        List<string> steps;
        // Nothing happens while a tutorial runs, or when the pipeline is unknown or has no steps.
        if (TutorialManager.Instance.IsRunning || !DataSource.pipeline.TryGetValue(pipelineName, out steps) || steps.Count == 0)
            return;
        string point = GetRecordPoint(pipelineName);
        if (point == FINISHED)
            return;
        // A recorded step that is missing from the list restarts the pipeline at the first step.
        // For example, "x.9" gives IndexOf -1, so the pipeline starts at 0.
        int index = point == null ? 0 : steps.IndexOf(point);
        Run(steps, index < 0 ? 0 : index);
    }

    public void TriggerArrageTroopsTutorialInMagicLadder()
    {
        StartPipeline("arrange_troops_in_magic_ladder");
    }

    public void TriggerHeroArtifactTutorial()
    {
        StartPipeline("hero_artifact");
    }

    public void TriggerLittleGirlTutorial()
    {
        StartPipeline("little_girl");
    }

    public void TriggerSeasonTicketAllFirst()
    {
        StartPipeline("season_ticket_all_first");
    }

    public void TriggerSeasonTicketAllSecond()
    {
        StartPipeline("season_ticket_all_second");
    }

    public void TriggerSeasonTicketAllThird()
    {
        StartPipeline("season_ticket_all_third");
    }

    void Run(List<string> steps, int from)
    {
        List<TutorialData> list = new List<TutorialData>();
        // Step names with no data in steps are left out, so the list handed to TutorialManager can
        // be shorter or empty.
        for (int i = from; i < steps.Count; i++)
        {
            TutorialData data;
            if (DataSource.steps.TryGetValue(steps[i], out data))
                list.Add(data);
        }
        TutorialManager.Instance.Run(list);
    }
}
