/*
 * Shows one package as a selectable banner with its artwork, background color, discount, price and
 * name. SetData stores the package and a selection callback, then fills the fields. When the
 * toggle turns on, the highlight starts pulsing and the callback receives the package; when it
 * turns off, the tween is removed and the highlight hidden.
 */
using System;
using I2.Loc;
using UI;
using UnityEngine;

public class IAPStorePackageBanner : MonoBehaviour
{
    public UITexture m_Post;
    public UISprite m_PostBG;
    public UILabel m_Discount;
    public UILabel m_Price;
    public UILabel m_ItemName;
    public UIToggle m_Toggle;
    public UISprite m_Highlight;


    private IAPStorePackage m_StorePackage;
    private Action<IAPStorePackage> m_Callback;
    private TweenAlpha m_Tween;
    
    
    public void SetData(IAPStorePackage package, Action<IAPStorePackage> callback)
    {
        m_StorePackage = package;
        m_Callback = callback;

        UpdateUI();
    }
    
    public void OnToggleChanged()
    {
        if (m_Toggle.value)
        {
            StartHighlight();
            if (m_Callback != null)
            {
                m_Callback.Invoke(m_StorePackage);
            }
        }
        else
        {
            StopHighlight();
        }
    }

    private void StartHighlight()
    {
        // Removes any running tween first, so a repeated selection does not leave an old tween on
        // the highlight.
        StopHighlight();
        m_Tween = UITweener.Begin<TweenAlpha>(m_Highlight.gameObject, 0.5f);
        m_Tween.style = UITweener.Style.PingPong;
        // Pulses between nearly invisible and fully opaque, each sweep taking 0.5 seconds.
        m_Tween.from = 0.01f;
        m_Tween.to = 1f;
    }

    private void StopHighlight()
    {
        if (m_Tween)
        {
            m_Tween.enabled = false;
            UnityEngine.Object.Destroy(m_Tween);
            m_Tween = null;
        }

        // Hides the highlight even when no tween was running.
        m_Highlight.alpha = 0f;
    }

    public void Select()
    {
        m_Toggle.Set(true);
    }
    
    public IAPStorePackage Package { get { return m_StorePackage; } }

    private void UpdateUI()
    {
        IAPPackageInfo packageInfo = m_StorePackage.package;

        BuilderFactory.Instance.HandyBuild(m_Post, m_StorePackage.group.GraphPath, null, true, false, string.Empty);
        Color color;
        // A string that fails to parse leaves the color at its default value.
        ColorUtility.TryParseHtmlString(m_StorePackage.group.thumbnailBGColor, out color);
        m_PostBG.color = color;
        m_Discount.text = packageInfo.discount + "%";
        m_Price.text = PaymentManager.Instance.GetFormattedPrice(m_StorePackage.package.productId, m_StorePackage.package.pay_id);
        m_ItemName.text = ScriptLocalization.Get(m_StorePackage.group.name, true); 
    }
}
