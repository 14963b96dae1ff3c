using UnityEngine;

/// <summary>
/// One cell of the spell range's grid and which part of the diamond it is (a corner, an edge or
/// inside); the cell is named after it ("spell_grid_&lt;position&gt;").
/// </summary>
public class SpellGrid : MonoBehaviour
{
    public enum Position
    {
        Inner,
        TopCorner,
        BottomCorner,
        LeftCorner,
        RightCorner,
        TopLeft,
        TopRight,
        BottomLeft,
        BottomRight
    }

    public Position GridPosition;

    public void setPosition(Position position)
    {
        GridPosition = position;
        gameObject.name = "spell_grid_" + position.ToString().ToLowerInvariant();
    }
}
