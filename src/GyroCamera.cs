using UnityEngine;

/// <summary>
/// Turns its camera with the device gyroscope while enabled.
/// </summary>
public class GyroCamera : MonoBehaviour
{
    // The gyroscope's frame has its z axis up and is right handed; the camera's looks forward.
    static readonly Quaternion baseRotation = Quaternion.Euler(90f, 0f, 0f);

    void OnEnable()
    {
        Input.gyro.enabled = true;
    }

    void OnDisable()
    {
        Input.gyro.enabled = false;
    }

    void Update()
    {
        Quaternion q = Input.gyro.attitude;
        transform.localRotation = baseRotation * new Quaternion(q.x, q.y, -q.z, -q.w);
    }
}
