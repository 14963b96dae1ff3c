/*
 * Drives one tab in a row of category tabs, marking it selected by showing or hiding its pressed
 * sprite. SetData picks the left, right or middle sprite pair from the item's position and then
 * leaves the tab unselected. A click first turns off every active CategoryEx under the same
 * parent, then turns this one on, then raises OnCategoryClick with this item's index and data.
 * Which tab is selected is not stored anywhere; it lives only in which pressed sprites are active.
 */
using UnityEngine;

/// <summary>
/// Template for Category.
/// </summary>
public class CategoryEx : TemplateBaseUI
{
    [SerializeField] private UISprite _spritePressed = null;
    [SerializeField] private UISprite _spriteUnpressed = null;
    [SerializeField] private UILabel _labelPressed = null;
    [SerializeField] private UILabel _labelUnpressed = null;

    [SerializeField] private GameObject _redPoint = null;

    /// <summary>
    /// Sprite names come in on/off pairs for each tab position, and UpdateUI writes one pair into
    /// the pressed and unpressed sprites.
    /// </summary>
    public const string TAB_NAV_BAR_LEFT_ON = "tab_nav_bar_left_on";
	public const string TAB_NAV_BAR_LEFT_OFF = "tab_nav_bar_left_off";
    public const string TAB_NAV_BAR_RIGHT_ON = "tab_nav_bar_right_on";
	public const string TAB_NAV_BAR_RIGHT_OFF = "tab_nav_bar_right_off";
    public const string TAB_NAV_BAR_MIDDLE_ON = "tab_nav_bar_middle_on";
	public const string TAB_NAV_BAR_MIDDLE_OFF = "tab_nav_bar_middle_off";

    /// <summary>
    /// Whether the item is positioned at Left.
    /// </summary>
    /// <value><c>true</c> if this instance is first category; otherwise, <c>false</c>.</value>
    public bool IsFirstCategory
    {
        get 
        {
            // UpdateUI checks this before IsLastCategory, so a lone tab at index 0 gets the left
            // pair even when it is also marked as last.
            return _index == 0;
        }
    }

    /// <summary>
    /// This value is never worked out from the data, so the caller sets it before SetData, because
    /// SetData applies the sprite style at once; setting it later takes another UpdateUI call.
    /// </summary>
    [HideInInspector]
    public bool IsLastCategory = false;

    public System.Action<int, object> OnCategoryClick;

    #region Override

    /// <summary>
    /// Initializes with the specified data.
    /// </summary>
    /// <param name="index">In the dataset.</param>
    /// <param name="data">Data.</param>
    public override void SetData(int index, object data)
    {
        base.SetData(index, data);

        // show content ui
        UpdateUI();

        // default unselected
        EnableCategory(false);
    }

    /// <summary>
    /// Call this function when clicked.
    /// </summary>
    public override void OnClick()
    {
        // Clearing has to come before enabling, because the sibling search also finds this item;
        // in the other order the item would switch itself back off.
        DisableAllCategory();

        EnableCategory(true);

        if(OnCategoryClick != null)
        {
            OnCategoryClick(Index, Data);
        }
    }

    public void DisableAllCategory()
    {
        // The search starts at the parent, so it finds this item, its siblings and any deeper
        // CategoryEx, skipping inactive ones.
        CategoryEx[] categories = transform.parent.GetComponentsInChildren<CategoryEx>();
        if(categories != null)
        {
            for(int i = 0; i < categories.Length; i++)
            {
                if(categories[i].gameObject.activeInHierarchy)
                {
                    categories[i].EnableCategory(false);
                }
            }
        }
    }

    #endregion

    public void EnableCategory(bool enable)
    {
        // Only the pressed sprite is switched; the unpressed sprite and both labels stay as they
        // are.
        _spritePressed.gameObject.SetActive(enable);
    }
    
    /// <summary>
    /// An empty style picks sprites by position; "left", "right" or "middle" forces that pair, and
    /// any other string leaves the current sprite names unchanged.
    /// </summary>
    public void UpdateUI(string uiStyle = "")
    {
        if (string.IsNullOrEmpty(uiStyle))
        {
            if (IsFirstCategory)
            {
                _spritePressed.spriteName = TAB_NAV_BAR_LEFT_ON;
                _spriteUnpressed.spriteName = TAB_NAV_BAR_LEFT_OFF;
            }
            else if (IsLastCategory)
            {
                _spritePressed.spriteName = TAB_NAV_BAR_RIGHT_ON;
                _spriteUnpressed.spriteName = TAB_NAV_BAR_RIGHT_OFF;
            }
            else
            {
                _spritePressed.spriteName = TAB_NAV_BAR_MIDDLE_ON;
                _spriteUnpressed.spriteName = TAB_NAV_BAR_MIDDLE_OFF;
            }
        }
        else
        {
            switch (uiStyle)
            {
                case "left":
                    _spritePressed.spriteName = TAB_NAV_BAR_LEFT_ON;
                    _spriteUnpressed.spriteName = TAB_NAV_BAR_LEFT_OFF;
                    break;
                case "right":
                    _spritePressed.spriteName = TAB_NAV_BAR_RIGHT_ON;
                    _spriteUnpressed.spriteName = TAB_NAV_BAR_RIGHT_OFF;
                    break;
                case "middle":
                    _spritePressed.spriteName = TAB_NAV_BAR_MIDDLE_ON;
                    _spriteUnpressed.spriteName = TAB_NAV_BAR_MIDDLE_OFF;
                    break;
            }
        }
    }

    public void SetText(string text)
    {
        // Both labels get the same text, so the caption stays the same when the tab is selected or
        // deselected.
        _labelPressed.text = _labelUnpressed.text = text;
    }

    public void SetRedPoint(bool show)
    {
        NGUITools.SetActive(_redPoint, show);
    }
}
