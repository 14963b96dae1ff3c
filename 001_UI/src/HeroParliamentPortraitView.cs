/*
 * Draws the portrait panel: a no-hero root, or a hero root holding a hero texture and a weapon
 * texture tinted by the hero's quality color. SetData takes a card, picks the hero spine from the
 * artifact quality and loads portraits through Utils.SetPortrait. SetStringData takes spine names
 * directly and records each name's texture object in m_spines. Every load reports to ResLoaded,
 * which hides the background shown during loading, and OnClose resets the weapon texture.
 */
using System.Collections.Generic;
using DB;
using UnityEngine;

public class HeroParliamentPortraitView : BaseHandlerView<HeroParliamentNewDialog>
{
    [SerializeField]
    private GameObject m_noHeroRoot;
    [SerializeField]
    private GameObject m_heroRoot;
    [SerializeField]
    private UITexture m_heroTex;
    [SerializeField]
    private UITexture m_weaponTex;
    [SerializeField]
    private GameObject m_heroEffect;
    [SerializeField]
    private GameObject m_weaponEffect;
    [SerializeField]
    private GameObject m_bg;
    [SerializeField]
    private UISprite _SpriteQuality;

    [SerializeField]
    private TweenAlpha m_tweenAlpha;
    private ParliamentHeroArtifactInfo m_weaponInfo;
    private LegendCardData _legendCardData;

    private string m_heroSpineName;
    private string m_weaponSpineName;

    /// <summary>
    /// Maps a spine name to the texture object that shows it; recreated empty on each SetData and
    /// SetStringData call, and filled only by SetStringData.
    /// </summary>
    private Dictionary<string, GameObject> m_spines;

    private const string PATH_PRE = "Texture/HeroParliament/";

    public override void OnOpen()
    {
        base.OnOpen();
        NGUITools.SetActive(m_bg, true);
        InitTween();
    }

    public override void OnClose()
    {
        base.OnClose();
        Utils.ResetPortrait(m_weaponTex);
    }

    private void InitTween()
    {
    }

    public void SetData(LegendCardData legendCardData, ParliamentHeroArtifactInfo weapon_, long forceArtQuality_ = -1)
    {
        // The background turns on before loading and is hidden again by ResLoaded once a portrait
        // arrives.
        NGUITools.SetActive(m_bg, true);
        if (legendCardData == null)
        {
            NGUITools.SetActive(m_noHeroRoot, true);
            NGUITools.SetActive(m_heroRoot, false);
            return;
        }

        ParliamentHeroInfo parliamentHeroInfo = ConfigManager.inst.DB_ParliamentHero.Get(legendCardData.LegendId);
        // An unknown hero id leaves the panel as it was.
        if (parliamentHeroInfo == null)
        {
            return;
        }

        _legendCardData = legendCardData;
        m_weaponInfo = weapon_;
        m_weaponSpineName = weapon_ != null ? weapon_.spineAnimation : null;

        _SpriteQuality.color = parliamentHeroInfo.QualityColor;
        m_spines = new Dictionary<string, GameObject>();
        NGUITools.SetActive(m_noHeroRoot, false);
        NGUITools.SetActive(m_heroRoot, true);
        NGUITools.SetActive(m_heroTex.gameObject, true);
        NGUITools.SetActive(m_weaponTex.gameObject, true);

        // -1 means use the equipped artifact's quality, or 0 without an artifact; any other value
        // overrides it. Example: forceArtQuality_ 5 selects SpineAnimation5 even when the equipped
        // artifact has quality 2.
        long finalQuality = forceArtQuality_ == -1 ? (_legendCardData.ArtifactInfo != null ? _legendCardData.ArtifactInfo.quality : 0) : forceArtQuality_;
        GetHeroSpineByArtifactQuality(parliamentHeroInfo, finalQuality, out m_heroSpineName);
        if (!string.IsNullOrEmpty(m_heroSpineName))
        {
            NGUITools.SetActive(m_heroTex.gameObject, true);
            Utils.SetPortrait(m_heroTex, m_heroSpineName, true, false, ResLoaded,true);
        }
        else
        {
            NGUITools.SetActive(m_heroTex.gameObject, false);
        }

        // The weapon portrait shows the given weapon's spine, and hides without a weapon.
        if (!string.IsNullOrEmpty(m_weaponSpineName))
        {
            NGUITools.SetActive(m_heroTex.gameObject, true);
            Utils.SetPortrait(m_weaponTex, m_weaponSpineName, true, false, ResLoaded, true);
        }
        else
        {
            NGUITools.SetActive(m_weaponTex.gameObject, false);
        }
    }

    /// <summary>
    /// Qualities 0 through 8 pick SpineAnimationDefault or SpineAnimation1 to 8. Any other quality,
    /// or a blank spine, falls back to DisplayImagePath and returns false. Example: quality 3 with
    /// an empty SpineAnimation3 yields DisplayImagePath. SetData ignores the result and hides the
    /// hero texture only when the chosen path is empty.
    /// </summary>
    private bool GetHeroSpineByArtifactQuality(ParliamentHeroInfo info_, long quality_, out string path_)
    {
        string temp = string.Empty;
        if (quality_ >= 0 && quality_ <= 8)
        {
            switch ((int)quality_)
            {
                case 0:
                    temp = info_.SpineAnimationDefault;
                    break;
                case 1:
                    temp = info_.SpineAnimation1;
                    break;
                case 2:
                    temp = info_.SpineAnimation2;
                    break;
                case 3:
                    temp = info_.SpineAnimation3;
                    break;
                case 4:
                    temp = info_.SpineAnimation4;
                    break;
                case 5:
                    temp = info_.SpineAnimation5;
                    break;
                case 6:
                    temp = info_.SpineAnimation6;
                    break;
                case 7:
                    temp = info_.SpineAnimation7;
                    break;
                case 8:
                    temp = info_.SpineAnimation8;
                    break;
            }
        }

        if (string.IsNullOrEmpty(temp) || StringExtensions.IsNullOrWhiteSpace(temp))
        {
            temp = info_.DisplayImagePath;
            path_ = temp;
            return false;
        }

        path_ = temp;
        return true;
    }

    public void SetStringData(string heroSpine_, string weaponSpine_)
    {
        NGUITools.SetActive(m_bg, true);
        // Only a null hero spine selects the no-hero state; a null weapon spine is just skipped
        // below.
        if (heroSpine_ == null)
        {
            NGUITools.SetActive(m_noHeroRoot, true);
            NGUITools.SetActive(m_heroRoot, false);
            return;
        }

        m_spines = new Dictionary<string, GameObject>();
        NGUITools.SetActive(m_noHeroRoot, false);
        NGUITools.SetActive(m_heroRoot, true);
        NGUITools.SetActive(m_heroTex.gameObject, true);
        NGUITools.SetActive(m_weaponTex.gameObject, true);

        m_heroSpineName = heroSpine_;
        m_weaponSpineName = weaponSpine_;

        if (m_heroSpineName != null)
        {
            m_spines.Add(m_heroSpineName, m_heroTex.gameObject);
        }

        // A weapon spine equal to the hero spine is not added again, because dictionary keys must
        // be unique, so that name stays mapped to the hero texture.
        if (m_weaponSpineName != null && !m_spines.ContainsKey(m_weaponSpineName))
        {
            m_spines.Add(m_weaponSpineName, m_weaponTex.gameObject);
        }


        if (m_heroSpineName != null)
        {
            Utils.SetPortrait(m_heroTex, m_heroSpineName, false, false, ResLoaded, true);
        }

        if (m_weaponSpineName != null)
        {
            Utils.SetPortrait(m_weaponTex, m_weaponSpineName, false, false, ResLoaded, true);
        }
    }

    /// <summary>
    /// Runs for each finished portrait load: hides the background, then switches every recorded
    /// texture object off and back on.
    /// </summary>
    private void ResLoaded(string resName_)
    {
        NGUITools.SetActive(m_bg, false);
        foreach (var kv in m_spines)
        {
            NGUITools.SetActive(kv.Value, false);
        }

        foreach (var kv in m_spines)
        {
            NGUITools.SetActive(kv.Value, true);
        }
    }
}
