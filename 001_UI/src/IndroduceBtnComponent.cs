/*
 * On click, opens the general plot popup with the title key, the description key and a background
 * texture path built from bgName. For example, "bg" gives "Texture/GUI_Textures/bg".
 */
using UnityEngine;

public class IndroduceBtnComponent : MonoBehaviour
{
	public string desKey;
	public string titleKey = "event_alliance_fight_story_title";
	[Header("Assets/__RawArtData/_Resources/Texture/GUI_Textures/")]
	public string bgName;
	private string bgPathPre = "Texture/GUI_Textures/{0}";

	void OnClick()
	{
		Utils.OpenGeneralPlotPopup(titleKey, desKey, string.Format(bgPathPre, bgName));
	}
}
