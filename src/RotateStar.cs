/*
 * Rotates and pulses a star with unscaled time, so it keeps moving while the game is paused. Each
 * instance picks its own random rates in Awake, so stars that share a scene drift out of step.
 */
using UnityEngine;

public class RotateStar : MonoBehaviour
{
    private Transform _selfTransform;

    private float rotateSpeed;
    private float scaleSpeed;
    
    void Awake()
    {
        _selfTransform = transform;
        // Both rates are drawn from 0.3 to 1 once per instance and never change afterwards.
        rotateSpeed = Random.Range(0.3f, 1f);
        scaleSpeed = Random.Range(0.3f, 1f);
    }

    void Update()
    {
        // The rotation added each frame is a per-frame angle, not a per-second one, and it swings
        // between plus and minus rotateSpeed degrees.
        _selfTransform.Rotate(new Vector3(0, 0, Mathf.Sin(Time.unscaledTime) * rotateSpeed));
        // The sine runs from -1 to 1, so the star shrinks to nothing and mirrors on x and y during
        // the negative half of each cycle.
        var scale = Mathf.Sin(Time.unscaledTime * scaleSpeed);
        _selfTransform.localScale = new Vector3(scale, scale, 1);
    }
}
