/*
 * Lists what a build is short of and, on buy, closes itself and passes the gold cost to the
 * caller's callback. OnCreate wires the buttons once, and OnShow fills the labels from the
 * Parameter on each opening. OnBuyClick reads the callback and gold that OnShow stored.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UI;

namespace CityConsruction
{
    /// <summary>
    /// Tells what a build lacks (resources and items, name -> missing amount) and offers to buy the
    /// lack with gold and go on with the action.
    /// </summary>
    public class BuildingResPopUp : Popup
    {
        public class Parameter : PopupParameter
        {
            public Dictionary<string, long> lackItem;
            public Dictionary<string, long> lackRes;
            public string action;
            public Hashtable requireRes;
            public int gold;
            public Action<long> buyResourCallBack;
            public string title;
            public string content;
        }

        public UILabel titleLabel;
        public UILabel contentLabel;
        public UILabel lackLabel;
        public UILabel goldLabel;
        public UILabel actionLabel;
        public UIButton buyButton;
        public UIButton closeButton;

        Parameter _param;

        public override void OnCreate(UIParameter orgParam = null)
        {
            base.OnCreate(orgParam);
            EventDelegate.Add(buyButton.onClick, OnBuyClick);
            EventDelegate.Add(closeButton.onClick, OnClickCloseBtn);
        }

        public override void OnShow(UIParameter orgParam = null)
        {
            base.OnShow(orgParam);
            // A missing or wrong-typed parameter becomes an empty one, which shows gold 0 and no
            // lacks.
            _param = orgParam as Parameter ?? new Parameter();
            titleLabel.text = _param.title;
            contentLabel.text = _param.content;
            actionLabel.text = _param.action;
            goldLabel.text = Utils.FormatThousands(_param.gold.ToString());
            List<string> lines = new List<string>();
            // Resources are listed before items, one line each as "name amount", with the amount
            // passed through Utils.FormatThousands; a null dictionary adds no lines.
            foreach (var lacks in new[] { _param.lackRes, _param.lackItem })
            {
                if (lacks == null)
                    continue;
                foreach (var kv in lacks)
                    lines.Add(kv.Key + " " + Utils.FormatThousands(kv.Value.ToString()));
            }
            lackLabel.text = string.Join("\n", lines.ToArray());
        }

        public void OnBuyClick()
        {
            // Both values are taken before closing, and the callback receives the same gold figure
            // the label showed.
            var callback = _param.buyResourCallBack;
            long gold = _param.gold;
            UIManager.inst.ClosePopup(ID);
            if (callback != null)
                callback(gold);
        }
    }
}
