/*
 * Runs the extra-basket power-up as a timed component: enabling it shows the basket and starts its
 * timers, it blinks for the last five seconds, and it switches itself off at workTime, which hides
 * the basket again.
 */
using UnityEngine;

public class ExtraBasket : MonoBehaviour
{
    public float workTime;
    public SpriteRenderer basket;
    
    Animator animator;

    bool blinking;

    void OnEnable()
    {
        Reset();

        if (animator == null)
        {
            animator = GetComponent<Animator>();
        }

        animator.SetBool("ExtraBasket", true);
        basket.color = Color.white;
        basket.gameObject.SetActive(true);
    }

    void Update()
    {
        if (blinking)
        {
            // The absolute sine gives an alpha that pulses between 0 and 1 about every 0.63
            // seconds.
            float alpha = Mathf.Abs(Mathf.Sin(Time.time * 5f));
            basket.color = new Color(1f, 1f, 1f, alpha);
        }
    }

    /// <summary>
    /// Called from OnEnable and by Monkey when the bonus is picked up again; cancelling both
    /// pending calls first restarts the timers instead of stacking them.
    /// </summary>
    public void Reset()
    {
        blinking = false;
        CancelInvoke("Disable");
        CancelInvoke("EnableBlinking");

        // With workTime 15, blinking starts at 10 seconds and the basket turns off at 15.
        Invoke("EnableBlinking", workTime - 5);
        Invoke("Disable", workTime);
    }

    void OnDisable()
    {
        animator.SetBool("ExtraBasket", false);
        basket.gameObject.SetActive(false);
    }

    void Disable()
    {
        // Clearing enabled runs OnDisable, which resets the animator flag and hides the basket.
        enabled = false;
    }

    void EnableBlinking()
    {
        blinking = true;
    }
}
