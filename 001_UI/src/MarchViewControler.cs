using UnityEngine;

/// <summary>
/// Shared parts of the march views: the march a view shows (Data) and the turning of a direction
/// into one of the eight directions the troop models face.
/// </summary>
public static class MarchViewControler
{
    /// <summary>What a march view shows: the march, its troops, where it goes and when.</summary>
    public class Data
    {
        public DB.MarchData marchData;
        public DB.TroopsInfo troops;
        public Vector3 startPosition;
        public Vector3 endPosition;
        /// <summary>Where the troop stops (e.g. just short of its target).</summary>
        public Vector3 moveTargetPosition;
        public float startTime;
        public float endTime;

        public Vector3 dirV3
        {
            get { return (endPosition - startPosition).normalized; }
        }
    }

    /// <summary>
    /// The direction's eight-way unit: each axis counts (as -1 or 1) when it is at least half as
    /// long as the other, e.g. (1, 0.2) gives (1, 0) and (1, 0.8) gives (1, 1).
    /// </summary>
    public static Vector2 CalcVector3(Vector3 direction)
    {
        float ax = Mathf.Abs(direction.x);
        float ay = Mathf.Abs(direction.y);
        float x = ax > 0 && ax * 2f >= ay ? Mathf.Sign(direction.x) : 0f;
        float y = ay > 0 && ay * 2f >= ax ? Mathf.Sign(direction.y) : 0f;
        return new Vector2(x, y);
    }
}
