/*
 * Lists the benefits that AvalonArtifactManager sums over the worn slots, one pooled label per
 * benefit, and shows GoEmpty when there are none. Call SetData again to pick up changes.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// What all the worn artifacts give together: one line per benefit, summed over the slots.
/// </summary>
public class AvalonArtifactBenefitView : MonoBehaviour
{
    public PrefabPool BenefitPrefabPool;
    public UIGrid GridBenefit;
    public GameObject GoEmpty;

    private List<UILabel> _labels;
    private UIPanel _panel;

    public UIPanel Panel
    {
        get
        {
            if (_panel == null)
                _panel = GetComponent<UIPanel>();
            return _panel;
        }
    }

    public void Init()
    {
    }

    public void Dispose()
    {
    }

    public void SetData()
    {
        List<Benefits.BenefitValuePair> benefits = AvalonArtifactManager.Instance.GetAllBenefits();
        Utils.SetActive(GoEmpty, benefits.Count == 0);
        // Gets one label per benefit into _labels before the loop below indexes it.
        BenefitPrefabPool.GetSpawnCount(benefits.Count, ref _labels, true);
        for (int i = 0; i < benefits.Count; i++)
        {
            Benefits.BenefitValuePair pair = benefits[i];
            // Each line is the property name, a space, then the value in that property's own
            // display format.
            _labels[i].text = pair.propertyDefinition.Name + " " + pair.propertyDefinition.ConvertToDisplayString(pair.value);
        }
        // The label count may have changed, so the grid is laid out again.
        GridBenefit.Reposition();
    }
}
