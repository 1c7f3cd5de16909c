/*
 * Sets the EventSystem drag threshold from a physical distance in centimetres, using the screen's
 * reported DPI.
 */
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// 실제 단말기의 크기에 맞춰서 드래그 인식 크기를 조절해준다.
/// </summary>
public class PhysicalDragThreshold : MonoBehaviour
{
    private const float inchToCm = 2.54f;
    [SerializeField]
    private EventSystem eventSystem;
    [SerializeField]
    private float dragThresholdCM = 0.5f;

    private void Start()
    {
        if (eventSystem == null)
        {
            eventSystem = GetComponent<EventSystem>();
        }

        SetDragThreshold();
    }

    private void SetDragThreshold()
    {
        if (eventSystem != null)
        {
            // For 0.5 cm on a 326 dpi screen: 0.5·326/2.54 ≈ 64.2, truncated to 64 pixels.
            eventSystem.pixelDragThreshold = (int)(dragThresholdCM * Screen.dpi / inchToCm);
        }
    }
}
