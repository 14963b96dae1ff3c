using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// The cloud curtain drawn over the screen while the game changes scene: CoverCloud closes it and
/// then runs its callback, PokeCloud opens it again and then runs its callback.
/// </summary>
public class CloudScreen : MonoBehaviour
{
    public float coverSeconds = 0.5f;
    public float pokeSeconds = 0.5f;

    /// <summary>
    /// True from the start of a cover until the clouds are gone again.
    /// </summary>
    public bool HadCloud { get; private set; }

    public void CoverCloud(Action onCovered)
    {
        HadCloud = true;
        gameObject.SetActive(true);
        StopAllCoroutines();
        StartCoroutine(Wait(coverSeconds, onCovered, false));
    }

    public void PokeCloud(Action onPoked = null)
    {
        if (!gameObject.activeInHierarchy)
        {
            HadCloud = false;
            if (onPoked != null)
                onPoked();
            return;
        }
        StopAllCoroutines();
        StartCoroutine(Wait(pokeSeconds, onPoked, true));
    }

    IEnumerator Wait(float seconds, Action callback, bool hideAfter)
    {
        yield return new WaitForSeconds(seconds);
        if (hideAfter)
        {
            HadCloud = false;
            gameObject.SetActive(false);
        }
        if (callback != null)
            callback();
    }
}
