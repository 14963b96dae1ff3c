using System.Collections;

/// <summary>
/// One request of a LoaderBatch: where it goes, what it posts and, once done, the bytes that came
/// back (ResData stays null when every try failed).
/// </summary>
public class LoaderInfo
{
    public string Name;
    public string Url;
    public Hashtable PostData;
    public bool IsGet;
    public bool ForceEncrypt;
    public int RetryTimes;
    public byte[] ResData;
    public string Error;
}
