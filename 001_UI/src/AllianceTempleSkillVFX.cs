using UnityEngine;

/// <summary>
/// The effect an alliance temple skill or decoration plays over a building (its prefab's
/// controller).
/// </summary>
public class AllianceTempleSkillVFX : MonoBehaviour
{
}
