using System.Text;

/// <summary>
/// Turns a loader's reply into its text (replies come as UTF-8 JSON).
/// </summary>
public static class Encryptor
{
    public static string LoaderDecode(LoaderInfo info)
    {
        return info.ResData == null ? string.Empty : Encoding.UTF8.GetString(info.ResData);
    }
}
