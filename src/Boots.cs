using UnityEngine;

/// <summary>
/// Timed boots power-up. Monkey reads enabled for the 1.5x speed and for ignoring peels.
/// </summary>
public class Boots : MonoBehaviour
{
    public float workTime;
    public SpriteRenderer boots;

    void OnEnable()
    {
        Reset();
        boots.gameObject.SetActive(true);
    }

    /// <summary>
    /// Picking the boots again while they are on restarts the time.
    /// </summary>
    public void Reset()
    {
        CancelInvoke("Disable");
        Invoke("Disable", workTime);
    }

    void OnDisable()
    {
        boots.gameObject.SetActive(false);
    }

    void Disable()
    {
        enabled = false;
    }
}
