/*
 * Stores a distance-to-center value handed in through SetDisToCenter and exposes it read-only as
 * MDis.
 */
using UnityEngine;

public class ListenDisToCenterItemBvr : MonoBehaviour
{
    float mDis;

    public float MDis
    {
        get
        {
            return mDis;
        }
    }

    public void SetDisToCenter(float dis_)
    {
        mDis = dis_;
    }
}
