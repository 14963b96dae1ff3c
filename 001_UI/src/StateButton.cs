using UnityEngine;

/// <summary>
/// A button that looks one of several ways: each state is a child object named after it, and
/// ChangeState shows the child of the given state and hides the others.
/// </summary>
public class StateButton : MonoBehaviour
{
    public string CurrentState;

    public void ChangeState(string state)
    {
        CurrentState = state;
        foreach (Transform child in transform)
        {
            child.gameObject.SetActive(child.name == state);
        }
    }
}
