/// <summary>
/// A URL string paired with a flag saying whether it is usable.
/// </summary>
public struct
ChanceUrl
{
	public bool valid;
	public string url;
}

public enum
ChanceUrlIndex
{
	None = -1,
	yingxiong = 0,
	shuijingqiu = 1,
	sehshou = 2,
	xilian = 3,
	diy = 4,
	baoxiang = 5,
}
