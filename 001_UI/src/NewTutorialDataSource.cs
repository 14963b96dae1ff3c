/*
 * Load reads the text asset, parses its JSON into a Hashtable and hands it to Decode. Decode fills
 * the two dictionaries. A missing asset, unparsable text or an absent section leaves them empty
 * rather than null, so callers can look up names without null checks.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The tutorials (TextAsset/Tutorial/new_tutorial): each pipeline's steps in order, and each
/// step's data. {"pipeline": {"&lt;pipeline&gt;": ["&lt;pipeline&gt;.1", ...]}, "steps": {"&lt;step&gt;": {...}}}
/// </summary>
public class NewTutorialDataSource
{
    public const string PATH = "TextAsset/Tutorial/new_tutorial";

    public Dictionary<string, List<string>> pipeline = new Dictionary<string, List<string>>();
    public Dictionary<string, TutorialData> steps = new Dictionary<string, TutorialData>();

    public static NewTutorialDataSource Load()
    {
        TextAsset text = AssetManager.Instance.HandyLoad(PATH, typeof(TextAsset)) as TextAsset;
        // A missing asset reaches Decode as null and yields an empty source.
        return Decode(text == null ? null : Utils.Json2Object(text.text, true) as Hashtable);
    }

    public static NewTutorialDataSource Decode(Hashtable ht)
    {
        NewTutorialDataSource source = new NewTutorialDataSource();
        Hashtable pipelines = ht == null ? null : ht["pipeline"] as Hashtable;
        if (pipelines != null)
        {
            foreach (DictionaryEntry entry in pipelines)
            {
                List<string> names = new List<string>();
                // A pipeline whose value is not an array gets an empty step list, which
                // StartPipeline then ignores.
                ArrayList list = entry.Value as ArrayList;
                if (list != null)
                {
                    foreach (object step in list)
                        names.Add(step.ToString());
                }
                source.pipeline[entry.Key.ToString()] = names;
            }
        }
        Hashtable steps = ht == null ? null : ht["steps"] as Hashtable;
        if (steps != null)
        {
            foreach (DictionaryEntry entry in steps)
                source.steps[entry.Key.ToString()] = TutorialData.Decode(entry.Key.ToString(), entry.Value as Hashtable);
        }
        return source;
    }
}
