/*
 * A Unity component whose only member is a private, initially empty string.
 */
using UnityEngine;

public class SystemMegaphoneTest : MonoBehaviour {

    string text = string.Empty;

}
