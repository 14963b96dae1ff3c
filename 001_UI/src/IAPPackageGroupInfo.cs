/*
 * Holds one row of the package group config. The first time the packages column is needed, it is
 * turned into an ordered list of ids. The position lookups use that list to place a package within
 * its group and to turn a position back into an id. The image paths all prefix the config's file
 * names with the IAP texture folder.
 */
using System.Collections.Generic;

/// <summary>
/// 礼包组表（iap_package_group）的一行：组里按顺序的礼包、上架状态与时间、展示用的图与标签。
/// </summary>
public class IAPPackageGroupInfo
{
	public long internalId;
	[Config(Name = "id")]
	public string id;
	[Config(Name = "name")]
	public string name;
	[Config(Name = "type")]
	public IAPPackageType type;
	[Config(Name = "packages")]
	public string packages;
	[Config(Name = "category")]
	public string category;
	[Config(Name = "is_sale")]
	public long IsSale;
	[Config(Name = "start_date")]
	public long StartDate;
	[Config(Name = "end_date")]
	public long EndDate;
	[Config(Name = "priority")]
	public int priority;
	[Config(Name = "priority_new")]
	public int priorityNew;
	/// <summary>
	/// Starts at -1 until the config sets it.
	/// </summary>
	[Config(Name = "special_offer_priority")]
	public long specialOfferPriority = -1;
	[Config(Name = "is_all")]
	public bool IsAll;
	[Config(Name = "is_recommended")]
	public bool IsRecommended;
	[Config(Name = "label")]
	public string Label;
	[Config(Name = "graph")]
	public string graph;
	[Config(Name = "graph_background")]
	public string graphBackGround;
	[Config(Name = "label_graph_background")]
	public string labelGraphBackGround;
	[Config(Name = "thumbnail_bg_color")]
	public string thumbnailBGColor;

	List<long> _packageIds;

	public string LocName
	{
		get { return Utils.XLAT(name); }
	}

	public string GraphPath
	{
		get { return "Texture/IAP/" + graph; }
	}

	public string GraphBackGroudPath
	{
		get { return "Texture/IAP/" + graphBackGround; }
	}

	public string LabelGraphBackGroudPath
	{
		get { return "Texture/IAP/" + labelGraphBackGround; }
	}

	/// <summary>
	/// "packages"列：组内礼包的internalId，逗号分隔，按顺序。
	/// </summary>
	List<long> PackageIds
	{
		get
		{
			// Parsed once and cached, so the list reflects packages as it was on first use.
			if (_packageIds == null)
			{
				_packageIds = new List<long>();
				foreach (string part in (packages ?? string.Empty).Split(','))
				{
					long packageId;
					// Blank or non-numeric parts are dropped, so "12, 15,,x" gives [12, 15], and a
					// null column gives an empty list.
					if (long.TryParse(part.Trim(), out packageId))
					{
						_packageIds.Add(packageId);
					}
				}
			}
			return _packageIds;
		}
	}

	/// <summary>
	/// 礼包在组里的位置；不在组里为-1。
	/// </summary>
	public int GetPackagePosition(long packageInternalId)
	{
		return PackageIds.IndexOf(packageInternalId);
	}

	/// <summary>
	/// 组里该位置的礼包internalId；位置越界为0。
	/// </summary>
	public long GetPackageIdByPosition(int position)
	{
		// With ids [12, 15], position 1 gives 15 and position 2 gives 0.
		return position >= 0 && position < PackageIds.Count ? PackageIds[position] : 0;
	}
}
