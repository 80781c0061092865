/*
 * Spins its transform about the local z axis by speed degrees per unscaled second, so the spin
 * continues while Time.timeScale is zero.
 */
using UnityEngine;

public class RotateSprite : MonoBehaviour
{
    private Transform _selfTransform;
    public float speed;

    void Awake()
    {
        _selfTransform = transform;
    }

    void Update()
    {
        _selfTransform.Rotate(Vector3.forward * speed * Time.unscaledDeltaTime);
    }
}
