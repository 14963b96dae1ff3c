/*
 * Fills the recruit result dialog on show from its Parameter. It looks the reward up in the hero
 * config when the payload is a hero and in the item config otherwise. It then sets the name and
 * count labels, and can also show the same name as a toast. The button row's visibility follows
 * showButton.
 */
using UI;
using UnityEngine;

/// <summary>
/// Shows what a hero recruit gave ("HeroCard/HeroRecruitLuckyDrawDialog"): the hero's portrait and
/// name (or the item's) with the count; the recruit buttons show only when asked.
/// </summary>
public class HeroRecruitLuckyDrawDialog : Dialog
{
    public class Parameter : DialogParameter
    {
        public HeroRecruitPayloadData heroPayload;
        public bool showButton;
        public HeroRecruitDataGold heroRecruitData;
        public bool needToast;
    }

    [SerializeField]
    private UITexture _portrait;
    [SerializeField]
    private UILabel _name;
    [SerializeField]
    private UILabel _count;
    [SerializeField]
    private GameObject _buttonRoot;

    public override void OnShow(UIParameter orgParam = null)
    {
        base.OnShow(orgParam);
        Parameter param = orgParam as Parameter;
        // A missing or wrong-typed parameter, or one with no payload, returns before any widget
        // here is set.
        if (param == null || param.heroPayload == null)
            return;
        NGUITools.SetActive(_buttonRoot, param.showButton);
        HeroRecruitPayloadData payload = param.heroPayload;
        string name;
        if (payload.IsHero)
        {
            ParliamentHeroInfo info = ConfigManager.inst.DB_ParliamentHero.Get(payload.heroId);
            // An id missing from the hero config gives an empty name and leaves the portrait
            // untouched.
            name = info != null ? info.NameWithQualityColor : string.Empty;
            if (info != null)
                Utils.SetPortrait(_portrait, info.DisplayImagePath);
        }
        else
        {
            ItemStaticInfo item = ConfigManager.inst.DB_Items.GetItem(payload.itemId);
            name = item != null ? item.LocName : string.Empty;
        }
        _name.text = name;
        // For num 3 the label reads "x3".
        _count.text = "x" + payload.num;
        if (param.needToast)
            UIManager.inst.toast.Show(name, null, 3f, false);
    }
}
