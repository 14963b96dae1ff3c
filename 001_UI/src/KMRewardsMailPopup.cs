/*
 * Shows a kingdom-ranking reward mail. On show it subscribes to the Mail:gainAttachment server
 * reply and to the buff grid's reposition event. It then fills the body text, the header texture,
 * the reward icons, the buff list and the subtitles from the mail, and sets the claim button.
 * Claiming sends the gain request, and the reply callback marks the attachment as status 2 and
 * refreshes the button.
 */
using System.Collections;
using UnityEngine;
using UI;

public class KMRewardsMailPopup : BaseReportPopup {
	public UILabel content;
    public RewardItemComponent ric;
    public GameObject itemsGroup;
    public UISprite bg;
    public GameObject btnCollection;
    public UILabel subtitle1;
    public UILabel subtitle2;
    public UIGrid buffRewardGrid;
    public GameObject buffRewardItemPrefab;
    private TemplateAutoGenerator _buffRewardAutoGenerator;

    private bool _haveReward = false;

	public KMRewardsMailPopup(){
	}

   
    private void Init()
    {
        if (content)
        {

            content.text = dtm.mail.GetBodyString();
        }
        BuilderFactory.Instance.HandyBuild(this.headerTexture, "Texture/GUI_Textures/mail_report_winner", null, true, true, string.Empty); 

        IconListComponentData iconList = AnalyzeCollectedRewards();
        ric.FeedData(iconList);

        // This must be set before ShowBuffReward and UpdateBtnState, which read it to pick a
        // subtitle and to decide whether the button is shown.
        _haveReward = iconList != null;

        ShowBuffReward();
        UpdateBtnState();
    }

    //更新奖励位置
    private void OnRewardGridReposition() {
        // The grid sits inside a parent UITable. When the grid changes size, the table is laid out
        // again so that rows below it move.
        var table = buffRewardGrid.transform.GetComponentInParent<UITable>();
        if (table) {
            table.repositionNow = true;
            table.Reposition();
        }
    }

    private void UpdateBtnState()
    {
    	// Status 2 is the value GainAttachmentCallBack writes after a claim, so a claimed mail
    	// keeps its button visible but disabled.
    	if (dtm.mail.attachment_status == 2)
    	{
    	    btnCollection.GetComponent<UIButton>().isEnabled = false;
    	}
    	else
    	{
    	    btnCollection.GetComponent<UIButton>().isEnabled = true;
    	}
        btnCollection.gameObject.SetActive(_haveReward);
    }
    
    public void OnClaimRewardClicked()
    {
        CollectRewardsBase();
        AudioManager.Instance.PlaySound("sfx_mail_reward", false);
        // The button is not changed here; it updates only when the Mail:gainAttachment reply
        // reaches GainAttachmentCallBack.
        PlayerData.inst.mail.API.GainAttachment((int)maildata.category, dtm.mail.mailID, null);
    }

    private void GainAttachmentCallBack(object obj)
    {
        dtm.mail.attachment_status = 2;
        UpdateBtnState();
    }

    private void ShowBuffReward() {
        Hashtable mail_data = dtm.mail.data["data"] as Hashtable;
        // A mail without a data hashtable leaves the buff list and both subtitles unset.
        if (mail_data == null) { return; }

        KMShowData showData = new KMShowData();
        showData.Decode(mail_data);

        _buffRewardAutoGenerator = new TemplateAutoGenerator(null, buffRewardGrid, buffRewardItemPrefab);
        _buffRewardAutoGenerator.Set(showData.KingdomBuffList);
        
        subtitle1.text = Utils.XLAT("toast_rank_reward_description_2", "0", showData.KingdomRank);
        if (_haveReward) {
            subtitle2.text = Utils.XLAT("toast_rank_total_reward", "0", showData.UserScore, "1", showData.KingdomRank);
        }
        else {
            subtitle2.text = Utils.XLAT("toast_rank_no_reward", "0", showData.UserScore);
        }
    }

    public override void OnShow(UIControler.UIParameter orgParam)
    {
        base.OnShow(orgParam);
        MessageHub.inst.GetPortByAction("Mail:gainAttachment").AddEvent(GainAttachmentCallBack);
        buffRewardGrid.onReposition += OnRewardGridReposition;
        this.Init();
    }

    public override void OnHide(UIControler.UIParameter orgParam)
    {
        base.OnHide(orgParam);
        MessageHub.inst.GetPortByAction("Mail:gainAttachment").RemoveEvent(GainAttachmentCallBack);
        buffRewardGrid.onReposition -= OnRewardGridReposition;
    }
}
