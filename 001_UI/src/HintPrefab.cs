using UnityEngine;

/// <summary>
/// The pointing hint ("Prefab/City/Hint") put on a target: Init shows the look of its type.
/// </summary>
public class HintPrefab : MonoBehaviour
{
    public GameObject[] hints;

    public void Init(int type)
    {
        for (int i = 0; i < hints.Length; i++)
        {
            NGUITools.SetActive(hints[i], i == type);
        }
    }
}
