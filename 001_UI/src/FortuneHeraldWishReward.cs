/*
 * Shows one reward card. An itemId of -1 puts the face-down card back on bgTexture and hides the
 * item display. Any other id picks a face texture by quality and fills the item display with the
 * id and amount.
 */
using UnityEngine;

public class FortuneHeraldWishReward : MonoBehaviour
{
    public UITexture bgTexture;
    public ItemStaticInfoComponent itemComponent;

    public void SetData(long itemId, long itemValue, string quality)
    {
        // -1 marks an unused slot. On this path the card's own GameObject keeps whatever active
        // state it already had, because only the other path activates it.
        if (itemId == -1)
        {
            string path = "Texture/STATIC_TEXTURE/secret_card_back_side";
            BuilderFactory.Instance.Build(bgTexture, path);
            NGUITools.SetActive(itemComponent.gameObject, false);
            return;
        }
        NGUITools.SetActive(this.gameObject, true);
        BuilderFactory.Instance.Build(bgTexture, GetBgTexturePathByQuality(quality));
        NGUITools.SetActive(itemComponent.gameObject, true);
        itemComponent.SetData(itemId, itemValue); 
    }

    string GetBgTexturePathByQuality(string quality)
    {
        string defaultPath = "Texture/STATIC_TEXTURE/";
        string path = string.Empty;
        // Any quality other than bronze, silver or bigreward leaves the path empty.
        switch (quality)
        {
            case "bronze":
                path = defaultPath + "secret_card_positive_copper";
                break;
            case "silver":
                path = defaultPath + "secret_card_positive_silver";
                break;
            case "bigreward":
                path = defaultPath + "secret_card_positive_gold";
                break;
        }
        return path;
    }
}
