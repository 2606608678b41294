/*
 * Drives a combo bar that eases toward a target fill and shakes harder the fuller it is;
 * HUDController writes value every frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class ComboMeter : MonoBehaviour
{
    public float value;
    public Image bar;

    Vector2 startPosition;
    RectTransform rectTransform;

    void Start()
    {
        rectTransform = GetComponent<RectTransform>();
        // The rest position is captured once so each frame's shake is an offset from it rather
        // than building up.
        startPosition = rectTransform.anchoredPosition;
    }

    void Update()
    {
        // Fill moves at most 0.8 per second, so going from empty to full takes 1.25 seconds.
        bar.fillAmount = Mathf.MoveTowards(bar.fillAmount, value, 0.8f * Time.deltaTime);

        // The shake goes up to 5 units each way at full fill.
        rectTransform.anchoredPosition = startPosition + new Vector2(Random.Range(-1f, 1f), Random.Range(-1f, 1f)) * bar.fillAmount * 5f;
    }
}
