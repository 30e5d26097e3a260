using UnityEngine;
using System.Collections;

/// <summary>
/// On the main camera: receives the shakes that InputController and Autopilot send.
/// </summary>
public class CameraShake : MonoBehaviour
{
    public float m_amount = 0.2f;
    public float m_duration = 0.15f;

    private Vector3 m_restPosition;

    void Awake()
    {
        m_restPosition = transform.localPosition;
    }

    void OnJump()
    {
        Shake(Vector3.up);
    }

    void OnSlide()
    {
        Shake(Vector3.down);
    }

    void OnSlotChanged(bool shakeRight)
    {
        Shake(shakeRight ? Vector3.right : Vector3.left);
    }

    void Shake(Vector3 direction)
    {
        // A new shake replaces a running one, so the camera always returns to rest.
        StopCoroutine("shake");
        StartCoroutine("shake", direction);
    }

    IEnumerator shake(Vector3 direction)
    {
        transform.localPosition = m_restPosition + direction * m_amount;
        yield return new WaitForSeconds(m_duration);
        transform.localPosition = m_restPosition;
    }
}
