/*
 * Builds the board's card slots from its SlotPosition children, passes open clicks to
 * LuckyCardManager and refreshes the slots after a draw reply or item change. Show calls Hide
 * first, so repeated shows do not stack subscriptions. The clicked slot index is kept until the
 * draw reply arrives, and the reply refreshes and animates that slot.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class LuckyCardView : MonoBehaviour
{
    [SerializeField] GameObject _objItemPrefab;

    TemplateAutoGenerator _autoGenerator;

    long _curOpenIndex;

    public void Show()
    {
        this.Hide();

       SlotPosition[] slotPositions = this.transform.GetComponentsInChildren<SlotPosition>(true);
        if (null != slotPositions)
        {
            this._autoGenerator = new TemplateAutoGenerator(null, null, this._objItemPrefab, this.gameObject);
            this._autoGenerator.Set<SlotPosition>(slotPositions.ToList());
            this._autoGenerator.AddEvent("OnOpenClick", OnOpenClick);
        }

        AddEventHandler();
    }

    public void Hide()
    {
        if (null != this._autoGenerator)
        {
            this._autoGenerator.Clear();
            this._autoGenerator.RemoveEvent("OnOpenClick");
        }

        RemoveEventHandler();
    }

    void AddEventHandler()
    {
        DB.DBManager.inst.DB_IapLuckyCard.onDataChanged += OnLuckyDataChanged;
        DB.DBManager.inst.DB_Item.onDataChanged += OnItemDataChanged;
        MessageHub.inst.GetPortByAction("IapLuckyCard:draw").AddEvent(OnOpenCallback);
    }

    void RemoveEventHandler()
    {
        DB.DBManager.inst.DB_IapLuckyCard.onDataChanged -= OnLuckyDataChanged;
        DB.DBManager.inst.DB_Item.onDataChanged -= OnItemDataChanged;
        MessageHub.inst.GetPortByAction("IapLuckyCard:draw").RemoveEvent(OnOpenCallback);
    }

    void OnOpenCallback(object data)
    {
        Hashtable ht = data as Hashtable;
        if (null != ht)
        {
            long itemId = 0;
            long itemca = 0;
            DB.DatabaseTools.UpdateData(ht, "id", ref itemId);
            DB.DatabaseTools.UpdateData(ht, "value", ref itemca);

            if (itemId > 0)
            {
                // The collect effect plays only when the reply names a positive item id.
                DicePayload.Instance.ShowCollectEffect(itemId, itemca);
            }
        }

        // The lookup uses the stored index minus one, so opening the slot with index 3 refreshes
        // generator slot 2.
        TemplateBaseUI ui = this._autoGenerator.GetSlotByIndex(this._curOpenIndex - 1);
        if (null != ui)
        {
            (ui as LuckyCardSlot).RefreshUI();
            (ui as LuckyCardSlot).Bomb();
        }

        UpdateUIChange();
    }

    void OnLuckyDataChanged(DB.IapLuckyCardData data)
    {
    }

    void OnItemDataChanged(long itemId)
    {
        UpdateUIChange();
    }

    void UpdateUIChange()
    {
        Dictionary<long, TemplateBaseUI> cellDict = this._autoGenerator.GetSlotDict();
        foreach (KeyValuePair<long, TemplateBaseUI> item in cellDict)
        {
            (item.Value as LuckyCardSlot).UpdateUIChange();
        }
    }

    void OnOpenClick(int index, object data)
    {
        D.Trace("Lucky Card OnOpenClick = " + index);

        LuckyCardManager.Instance.Open(index);

        // Stored after the request is sent; OnOpenCallback reads it when the reply arrives.
        this._curOpenIndex = index;
    }
}
