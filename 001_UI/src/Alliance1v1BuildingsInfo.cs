/// <summary>
/// Config row for one 1v1 alliance building. The localized name, UI name and description are each
/// run through Utils.XLAT on every read. ImagePath, SmallImagePath and PrefabName are built from
/// icon on first access and then cached in private fields, so a later change to icon does not reach
/// them. For example, icon "a" gives "Texture/AllianceVersus/a" and "tiles_a". IsThrone is true for
/// type 1 and IsTower for type 2.
/// </summary>
public class Alliance1v1BuildingsInfo
{
	public const long TYPE_THRONE = 1;
	public const long TYPE_TOWER = 2;
	public long internalId;

	[Config(Name = "id")] public string id;
	[Config(Name = "name")] public string name;
	[Config(Name = "ui_show_name")] public string uiShowName;
	[Config(Name = "description")] public string description;
	[Config(Name = "type")] public long type;
	[Config(Name = "icon")] public string icon;
	[Config(Name = "coordinate_x")] public long coordinateX;
	[Config(Name = "coordinate_y")] public long coordinateY;
	[Config(Name = "size")] public long size;

	private string _imagePath;
	private string _smallImagePath;
	private string _prefabName;

	public string LocName
	{
		get
		{
			return Utils.XLAT(name);
		}
	}

	public string LocUiShowName{
		get{
			return Utils.XLAT (uiShowName);
		}
	}

	public string LocDescription
	{
		get
		{
			return Utils.XLAT(description);
		}
	}

	public string ImagePath
	{
		get
		{
			if (_imagePath == null) {
				_imagePath = "Texture/AllianceVersus/" + icon;
			}
			return _imagePath;
		}
	}

	public string SmallImagePath
	{
		get
		{
			if (_smallImagePath == null) {
				_smallImagePath = "Texture/MiniMap_1v1/" + icon;
			}
			return _smallImagePath;
		}
	}

	public string PrefabName
	{
		get
		{
			if (_prefabName == null) {
				_prefabName = "tiles_" + icon;
			}
			return _prefabName;
		}
	}

	public bool IsThrone{
		get{ return type == TYPE_THRONE; }
	}

	public bool IsTower{
		get{ return type == TYPE_TOWER; }
	}
}
