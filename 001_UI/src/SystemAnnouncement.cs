using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The banner that shows system announcements, one at a time, each for a few seconds. A message
/// shown at once goes before those still waiting.
/// </summary>
public class SystemAnnouncement : MonoBehaviour
{
    public UILabel label;
    public float secondsToShow = 8f;

    private readonly List<string> _waiting = new List<string>();
    private IEnumerator _CR;

    public void ShowMessage(string message, bool atOnce)
    {
        if (atOnce)
            _waiting.Insert(0, message);
        else
            _waiting.Add(message);

        if (_CR == null)
        {
            gameObject.SetActive(true);
            StartCoroutine(_CR = ShowWaiting());
        }
    }

    IEnumerator ShowWaiting()
    {
        while (_waiting.Count > 0)
        {
            label.text = _waiting[0];
            _waiting.RemoveAt(0);
            yield return new WaitForSeconds(secondsToShow);
        }
        _CR = null;
        gameObject.SetActive(false);
    }
}
