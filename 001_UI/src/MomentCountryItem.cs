/*
 * One selectable row of a country list: it stores a country code, shows the name looked up for it,
 * and exposes a toggle. SetSelectable switches the toggle's BoxCollider, so a locked row keeps its
 * checked state but ignores clicks.
 */
using UnityEngine;

public class 
MomentCountryItem : 
	MonoBehaviour
{
	[SerializeField]
	private	UIToggle	_toggle;
	[SerializeField]
	private	UILabel		_labelCountryName;
	
	private string	_countryCode = string.Empty;
	
	public	string	CountryCode
	{
		get
		{
			return _countryCode;
		}
	}
	
	public	bool	IsSelected
	{
		get
		{
			return _toggle.value;
		}
	}
	
	public	void	SetData(string countryCode)
	{
		var countryName = ConfigManager.inst.DB_WorldFlag.GetCountryNameByCountryCode(countryCode);
		_countryCode = countryCode;
		_labelCountryName.text = countryName;
	}
	
	public	void	SetSelected(bool selected)
	{
		_toggle.value = selected;
	}
	
	public	void	SetSelectable(bool selectable)
	{
		var boxCollider = _toggle.GetComponent<BoxCollider>();
		boxCollider.enabled = selectable;
	}
}
