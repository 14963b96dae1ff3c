/*
 * Places and stretches a particle system along a border segment between two tile coordinates.
 * Update regenerates only while _isDirty is set and then clears the flag. Regenerate converts each
 * tile coordinate into local units, centres the particle system between the two points, aims it
 * from start to end and makes the shape box's depth equal to the segment length.
 */
using UnityEngine;

[ExecuteInEditMode]
public class GroundBorderParticle : MonoBehaviour
{
    [SerializeField]
    Vector3 _tileStart;
    [SerializeField]
    Vector3 _tileEnd;
    [SerializeField]
    ParticleSystem _particleSystem;
    [SerializeField]
    bool _isDirty;

    const float TILE_WIDTH = 300;
    const float TILE_HEIGHT = 150;

    Vector3 _start;
    Vector3 _end;

    void UpdateCenterAndSize() 
    { 

    }

    // Update is called once per frame
    void Update()
    {
        if (_isDirty)
        {
            Regenerate();
            _isDirty = false;
        }
    }

    void Regenerate()
    {
        // Each tile step is half a tile width in x and half a tile height in y, with y flipped.
        // For example, tile (2, 4) maps to (300, -300, 0).
        _start = new Vector3(_tileStart.x * TILE_WIDTH * 0.5f, -_tileStart.y * TILE_HEIGHT * 0.5f, 0);
        _end = new Vector3(_tileEnd.x * TILE_WIDTH * 0.5f, -_tileEnd.y * TILE_HEIGHT * 0.5f, 0);
        _particleSystem.transform.localPosition = (_start + _end) * 0.5f;

        var rot = Quaternion.LookRotation(_end - _start);
        _particleSystem.transform.localRotation = rot;

        var length = Vector3.Magnitude(_end - _start);

        var shape = _particleSystem.shape;
        shape.box = new Vector3(1, 1, length);
    }
}
