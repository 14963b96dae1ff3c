/// <summary>
/// 剧情视频表（plot_video）的一行。
/// </summary>
public class PlotVideoInfo : BaseInfo
{
	[Config(Name = "video")]
	public string video;
}
