/*
 * Draws one card of the board. SetData takes a SlotPosition. UpdateUI moves the card under that
 * slot, looks up its card data and draws the multiplier or item icon, the cover and cost for
 * unopened cards, and the best-item effect. UpdateUIChange refreshes only the cost label and the
 * multiplier glow, so LuckyCardView can call it cheaply on item changes. Opening checks the cost
 * first and then raises OnOpenClick with the slot index.
 */
using UnityEngine;

public class LuckyCardSlot : TemplateBaseUI
{
    [SerializeField] UITexture _textureItem;
    [SerializeField] UILabel _labelItemCount;
    [SerializeField] UILabel _labelPropNeed;
    [SerializeField] UITexture _textureProp;
    [SerializeField] GameObject _objShelterFrame;
    
    [SerializeField] GameObject _objMultiEffect;
    [SerializeField] GameObject _objSuperEffect;
    [SerializeField] GameObject _objOpenEffect;

    SlotPosition _sp;
    DB.IapLuckyCardData.PoolCardData _poolCardData;
    Color _originColor;

    /// <summary>
    /// LuckyCardView registers its handler under this name.
    /// </summary>
    public System.Action<int, object> OnOpenClick;

    public override void SetData(int index, object data)
    {
        base.SetData(index, data);

        _sp = data as SlotPosition;

        // The label's original color is captured on each SetData so UpdateUIChange can restore it
        // after turning it red.
        this._originColor = this._labelPropNeed.color;
        
        UpdateUI();
    }

    public override void ClearData()
    {
        base.ClearData();
    }

    void UpdateUI()
    {
        this.transform.parent = _sp.transform;
        this.transform.localPosition = Vector3.zero;
        this.transform.localScale = Vector3.one;

        // Every effect is switched off first so a reused slot does not keep an earlier card's
        // effects.
        NGUITools.SetActive(_objMultiEffect, false);
        NGUITools.SetActive(this._objSuperEffect, false);
        NGUITools.SetActive(this._objOpenEffect, false);

        DB.IapLuckyCardData iapLuckyCardData = DB.DBManager.inst.DB_IapLuckyCard.Get();

        // Cards are found by their Pos value first; before the game starts, the card at this
        // slot's list Index is used as a fallback.
        this._poolCardData = LuckyCardManager.Instance.GetCardDataByPos(_sp.index);
        if (null == this._poolCardData)
        {
            if (null != iapLuckyCardData && iapLuckyCardData.State == DB.IapLuckyCardData.ActivityState.UNSTART)
            {
                this._poolCardData = LuckyCardManager.Instance.GetCardDataByIndex(Index);
            }
        }

        if (null != iapLuckyCardData && null != this._poolCardData)
        {
            if (this._poolCardData.IsMultiplier)
            {
                // The icon name comes from the value; a multiplier of 2 loads icon_casino_2x.
                BuilderFactory.Instance.HandyBuild(this._textureItem, "Texture/ItemIcons/icon_casino_" + this._poolCardData.Value + "x", null);
                // The glow shows while the game is started and no item card has yet followed this
                // multiplier.
                NGUITools.SetActive(_objMultiEffect, false == LuckyCardManager.Instance.IsCardActived(this._poolCardData) && iapLuckyCardData.State == DB.IapLuckyCardData.ActivityState.STARTED);
                NGUITools.SetActive(this._labelItemCount.gameObject, false);
            }
            else
            {
                ItemStaticInfo itemInfo = ConfigManager.inst.DB_Items.GetItem(this._poolCardData.ItemId);
                if (null != itemInfo)
                {
                    BuilderFactory.Instance.HandyBuild(this._textureItem, itemInfo.ImagePath, null);
                    this._labelItemCount.text = this._poolCardData.Value.ToString();

                    NGUITools.SetActive(this._labelItemCount.gameObject, true);
                }
            }

            // During a game, a card with a Step of 0 or less is unopened, so it gets the cover,
            // the currency icon and the cost label.
            bool isShelter = (this._poolCardData.Step <= 0 && iapLuckyCardData.State != DB.IapLuckyCardData.ActivityState.UNSTART);
            NGUITools.SetActive(this._objShelterFrame, isShelter);
            NGUITools.SetActive(this._textureProp.gameObject, isShelter);
            NGUITools.SetActive(this._labelPropNeed.gameObject, isShelter);

            // A card with a Pos above 0 is converted to its one-based list position; otherwise the
            // slot index is compared with the pool's best card.
            bool isBestItem = LuckyCardManager.Instance.IsBestItem(this._poolCardData.Pos > 0 ? LuckyCardManager.Instance.Pos2Index(this._poolCardData.Pos) : this._sp.index);
            NGUITools.SetActive(this._objSuperEffect, isBestItem);
        }

        ItemStaticInfo itemInfo2 = LuckyCardManager.Instance.PropItemInfo;
        if (null != itemInfo2)
        {
            BuilderFactory.Instance.HandyBuild(this._textureProp, itemInfo2.ImagePath, null);
        }

        this.UpdateUIChange();
    }

    public void RefreshUI()
    {
        UpdateUI();
    }

    public void UpdateUIChange()
    {
        // Shows the cost of the next step, and "free" when that cost is 0.
        long needCount = LuckyCardManager.Instance.GetPropCountByStep(LuckyCardManager.Instance.CurStep);
        if (needCount > 0)
        {
            this._labelPropNeed.text = needCount.ToString();
        }
        else
        {
            this._labelPropNeed.text = Utils.XLAT("id_free");
        }

        // Red marks a cost the player cannot afford with the currency held.
        if (LuckyCardManager.Instance.PropCount < needCount)
        {
            this._labelPropNeed.color = ColorConstant.Red;
        }
        else
        {
            this._labelPropNeed.color = this._originColor;
        }

        if (null != this._poolCardData && this._poolCardData.IsMultiplier)
        {
            DB.IapLuckyCardData iapLuckyCardData = DB.DBManager.inst.DB_IapLuckyCard.Get();
            NGUITools.SetActive(_objMultiEffect, false == LuckyCardManager.Instance.IsCardActived(this._poolCardData) && null != iapLuckyCardData && iapLuckyCardData.State == DB.IapLuckyCardData.ActivityState.STARTED);
        }
    }

    public void Bomb()
    {
        NGUITools.SetActive(this._objOpenEffect, true);
    }

    public void OnOpenButtonClick()
    {
        long needCount = LuckyCardManager.Instance.GetPropCountByStep(LuckyCardManager.Instance.CurStep);
        // Lacking currency shows the buy prompt instead, and no draw request is sent.
        if (LuckyCardManager.Instance.PropCount < needCount)
        {
            LuckyCardManager.Instance.ConfirmGetMore();
        }
        else
        {
            if (null != this.OnOpenClick)
            {
                // The slot index is what LuckyCardManager.Open sends as the draw position.
                this.OnOpenClick(this._sp.index, this.Data);
            }
        }
    }

    public void OnPressHandler()
    {
        // Only cards with a positive item id show a tooltip.
        if (null != this._poolCardData && this._poolCardData.ItemId > 0)
        {
            Utils.DelayShowTip(this._poolCardData.ItemId, this.transform);
        }
    }

    public void OnReleaseHandler()
    {
        Utils.StopShowItemTip();
    }

    public void OnClickHandler()
    {
        if (null != this._poolCardData && this._poolCardData.ItemId > 0)
        {
            Utils.ShowItemTip(this._poolCardData.ItemId, this.transform);
        }
    }
}
