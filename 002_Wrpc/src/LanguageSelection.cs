using UnityEngine;

/// <summary>
/// Script used to populate a UIPopupList (combo box, drop-down) with localization languages.
/// </summary>

[RequireComponent(typeof(UIPopupList))]
[AddComponentMenu("NGUI/Interaction/Language Selection")]
public class LanguageSelection : MonoBehaviour
{
	UIPopupList mList;

	/// <summary>
	/// Filled in Awake so the list holds languages before any Start runs.
	/// </summary>
	void Awake () { mList = GetComponent<UIPopupList>(); Refresh(); }

	/// <summary>
	/// UIPopupList.current is the list that raised the change.
	/// </summary>
	void Start () { EventDelegate.Add(mList.onChange, delegate() { Localization.language = UIPopupList.current.value; }); }

	/// <summary>
	/// Repackage the list of languages. Should be called after changing Localization.knownLanguages.
	/// </summary>

	public void Refresh ()
	{
		// A null language list leaves the existing items untouched.
		if (mList != null && Localization.knownLanguages != null)
		{
			mList.items.Clear();
			for (int i = 0, imax = Localization.knownLanguages.Length; i < imax; ++i)
				mList.items.Add(Localization.knownLanguages[i]);
			// Selects the active language after refilling.
			mList.value = Localization.language;
		}
	}
}
