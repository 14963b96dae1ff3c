/*
 * Shows the battle result report for expedition dungeons on top of the shared war report popup.
 * OnShow takes the mail data, win flag and level id from its parameter. It wraps the mail
 * hashtable in a mail entry for the base popup and sets the legend and expedition flags before
 * base.OnShow runs. UpdateUI then fills the title, the result labels, the textures and the sound.
 * A win also spawns a particle prefab under the result texture, and OnHide destroys it again.
 */
using UnityEngine;
using System;
using System.Collections;
using UI;

public class ExpeditionWarReportPopup : WarReportPopup
{
    /// <summary>
    /// Opening data from the caller; when mailData is null the base popup gets the parameter
    /// without a hashtable or mail entry set here.
    /// </summary>
    public class Parameter : BaseReportPopup.Parameter
    {
        public Hashtable mailData;
        public bool winWar;
        public long levelID;
    }

    // This is the label to describe the player is win or lose in this dungeon.
    [SerializeField]
    private UILabel _labelBattleResult;
    // This is the label to show more information about the win or lose label.
    [SerializeField]
    private UILabel _labelBattleResultDesc;
    // This is the texture only display win or lose.
    [SerializeField]
    private UITexture _textureBattleResult;
    // This texture is the Winner or Defeat.
    [SerializeField]
    private UITexture _textureBattleFrame;
    private Hashtable _mailData = null;
    private bool _winWar = false;
    private long _battleId;

    private GameObject _vfxObj = null;
    private string _vfxName = string.Empty;
    private const string PVP_RESULT_WIN_VFX = "fx_AnniversaryKingWarPopup_win";
    private const string VFX_PATH = "Prefab/Anniversary/";

    public override string Type
    {
        get
        {
            return "Expedition/ExpeditionWarReportPopup";
        }
    }

    public override void OnShow(UIControler.UIParameter orgParam)
    {
        // A parameter of another type makes param null, so the fields keep the values from the
        // previous show and base.OnShow receives null.
        var param = orgParam as Parameter;
        if (param != null)
        {
            _mailData = param.mailData;
            _winWar = param.winWar;
            _battleId = param.levelID;
            if (_mailData != null)
            {
                // The entry is parsed from the same hashtable and both are stored back on the
                // parameter, so the base popup gets the raw table and the parsed mail together.
                var mailEntry = new AbstractMailEntry();
                mailEntry.ApplyData(_mailData);
                param.hashtable = _mailData;
                param.mail = mailEntry;
            }
        }

        // Both flags are set before base.OnShow, so they are already in place while the base class
        // builds its content.
        _showLegend = true;            //show legend on ui
        _isExpedition = true;
        base.OnShow(param);
        // Runs after the base setup; every widget it sets depends only on _winWar.
        UpdateUI();
    }

    public override void OnHide(UIControler.UIParameter orgParam)
    {
        base.OnHide(orgParam);
        // Without this the instantiated win effect would stay parented under the result texture
        // after the popup hides.
        DeleteVFX();
    }

    // This function will be called when player click the close button.
    public void OnCloseClicked() {
        UIManager.inst.ClosePopup(ID, null);
    }

    // This function will update whole UI when opening the window.
    private void UpdateUI() {
        title.text = Utils.XLAT("event_hero_crucible_result_title");

        // Only a win gets a particle effect; a loss swaps in the lose textures and sound and
        // leaves _vfxObj null.
        if (_winWar) {
            _labelBattleResult.text = Utils.XLAT("dragon_knight_pvp_success");
            _labelBattleResultDesc.text = Utils.XLAT("trial_challenge_success_description");
            BuilderFactory.Instance.HandyBuild(_textureBattleResult, "Texture/DragonKnight/DungeonTexture/dragon_knight_pvp_result_win", null);
            BuilderFactory.Instance.HandyBuild(_textureBattleFrame, "Texture/GUI_Textures/annv_winner", null);
            _vfxName = PVP_RESULT_WIN_VFX;
            SetVFX(_vfxName);
            AudioManager.Instance.PlaySound("sfx_dragon_knight_pvp_win", false);
        }
        else {
            _labelBattleResult.text = Utils.XLAT("dragon_knight_pvp_fail");
            _labelBattleResultDesc.text = Utils.XLAT("trial_challenge_fail_description");
            BuilderFactory.Instance.HandyBuild(_textureBattleResult, "Texture/DragonKnight/DungeonTexture/dragon_knight_pvp_result_lose", null);
            BuilderFactory.Instance.HandyBuild(_textureBattleFrame, "Texture/GUI_Textures/annv_lost", null);
            AudioManager.Instance.PlaySound("sfx_dragon_knight_pvp_lose", false);
        }
    }

    /// <summary>
    /// Loads the prefab from VFX_PATH plus the name, so the win case loads "Prefab/Anniversary/" +
    /// PVP_RESULT_WIN_VFX; an empty name or a failed load spawns nothing.
    /// </summary>
    private void SetVFX(string vfxUsedName)
    {
        if (!string.IsNullOrEmpty(vfxUsedName))
        {
            _vfxObj = AssetManager.Instance.HandyLoad(VFX_PATH + vfxUsedName, typeof(GameObject)) as GameObject;
            if (_vfxObj != null)
            {
                // _vfxObj first holds the loaded prefab and is then replaced by its instance, so
                // DeleteVFX destroys only the copy; zero local position and unit scale center it
                // on the result texture.
                _vfxObj = GameObject.Instantiate(_vfxObj);
                _vfxObj.transform.parent = _textureBattleResult.transform;
                _vfxObj.transform.localPosition = Vector3.zero;
                _vfxObj.transform.localScale = Vector3.one;
            }
        }
    }

    private void DeleteVFX()
    {
        // When no effect was spawned this only clears the name.
        _vfxName = string.Empty;
        if (_vfxObj != null)
        {
            GameObject.Destroy(_vfxObj);
            _vfxObj = null;
        }
    }
}
