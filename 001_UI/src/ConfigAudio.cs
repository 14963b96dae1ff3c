/// <summary>
/// The audio table: each sound's clip path by the sound's name.
/// </summary>
public class ConfigAudio : ConfigBase<AudioData>
{
}
