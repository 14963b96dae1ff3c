/*
 * Shows the assigned animator's object and plays its Drop state, and shows the effect object,
 * skipping whichever is unassigned.
 */
using UnityEngine;

public class MosterRewardAnimationCallback : MonoBehaviour
{
    public Animator _animator;
    public GameObject _vfx;
    public void TriggerRewardAnimation()
    {
        if (null != _animator)
        {
            _animator.gameObject.SetActive(true);
            _animator.Play("Drop");
        }

        if (null != _vfx)
        {
            _vfx.SetActive(true);
        }
    }
}
