/// <summary>
/// A row of the audio table: the sound's name (ID) and the path of its clip.
/// </summary>
public class AudioData : BaseInfo
{
	[Config(Name = "fullname")] public string fullname;
}
