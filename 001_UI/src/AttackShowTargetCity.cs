/*
 * Fills the attack show's target name, level and sprite from an AttackShowPara and, when
 * LoadStrongHold is set, puts one copy of the stronghold prefab under this object through
 * AssetManager. Dispose destroys that copy and releases its load, so the two calls pair up per
 * show.
 */
using UnityEngine;

/// <summary>
/// The target city of the attack show: FeedData shows the target's name, level and sprite; the
/// stronghold model is loaded only when LoadStrongHold is set.
/// </summary>
public class AttackShowTargetCity : MonoBehaviour
{
    private const string STRONGHOLD_PATH = "Prefab/City/stronghold";

    public UILabel targetName;
    public UILabel targetLevel;
    public UISprite targetSprite;

    public bool LoadStrongHold = true;

    private GameObject _strongHold;

    public void FeedData(AttackShowPara para)
    {
        if (para == null)
        {
            return;
        }
        if (targetName != null)
        {
            targetName.text = para.targetName;
        }
        if (targetLevel != null)
        {
            targetLevel.text = para.targetLevel.ToString();
        }
        // An empty sprite name keeps whatever sprite was set before.
        if (targetSprite != null && !string.IsNullOrEmpty(para.targetSprite))
        {
            targetSprite.spriteName = para.targetSprite;
        }
        // The _strongHold check stops repeated FeedData calls from making a second copy and a
        // second counted load.
        if (LoadStrongHold && _strongHold == null)
        {
            GameObject prefab = AssetManager.Instance.Load(STRONGHOLD_PATH, typeof(GameObject)) as GameObject;
            if (prefab != null)
            {
                _strongHold = Utils.DuplicateGOB(prefab, transform, true);
            }
        }
    }

    public void Dispose()
    {
        if (_strongHold != null)
        {
            Destroy(_strongHold);
            _strongHold = null;
            // Released only when a copy was made, so it balances the single counted Load above.
            AssetManager.Instance.UnLoadAsset(STRONGHOLD_PATH);
        }
    }
}
