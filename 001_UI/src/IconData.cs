/// <summary>
/// 图标的显示数据：图片路径、几行文字，以及点击时带回的对象。
/// </summary>
public class IconData : IComponentData
{
	public string image;
	public string[] contents;
	public object Data;

	public IconData()
	{
	}

	/// <summary>
	/// With only an image given, contents is an empty array, not null, because the parameter is
	/// params.
	/// </summary>
	public IconData(string image, params string[] contents)
	{
		this.image = image;
		this.contents = contents;
	}
}
