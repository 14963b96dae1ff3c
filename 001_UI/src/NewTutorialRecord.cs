using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// How far the player got in each tutorial pipeline: the pipeline's name, with the name of the
/// step to show next, or "finished".
/// </summary>
public class NewTutorialRecord
{
    public Dictionary<string, string> currentProcess = new Dictionary<string, string>();

    public NewTutorialRecord Clone()
    {
        NewTutorialRecord record = new NewTutorialRecord();
        record.currentProcess = new Dictionary<string, string>(currentProcess);
        return record;
    }

    public void DebugLog()
    {
        StringBuilder sb = new StringBuilder("tutorial record:");
        foreach (KeyValuePair<string, string> kv in currentProcess)
            sb.Append(' ').Append(kv.Key).Append('=').Append(kv.Value);
        Debug.Log(sb.ToString());
    }
}
