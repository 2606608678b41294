/*
 * Shifts a layer vertically against the main camera's height for a parallax effect.
 */
using UnityEngine;

public class ParallaxEffect : MonoBehaviour
{
    public float multiplier;

    float startPosition;

    void Start()
    {
        startPosition = transform.position.y;
    }
    
    void Update()
    {
        // With multiplier 0.5, raising the camera by 2 moves the layer 1 below its starting
        // height.
        float newPosition = startPosition - Camera.main.transform.position.y * multiplier;
        Helpers.SetTransformPositionY(transform, newPosition);
    }
}
