using UnityEngine;

public static class Helpers
{
    /// <summary>
    /// Transform.position returns a Vector3 copy, so the copy is changed and written back to move
    /// the object.
    /// </summary>
    public static void SetTransformPositionY(Transform transform, float value)
    {
        var position = transform.position;
        position.y = value;
        transform.position = position;
    }

    public static void SetTransformPositionX(Transform transform, float value)
    {
        var position = transform.position;
        position.x = value;
        transform.position = position;
    }
}
