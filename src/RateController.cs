/*
 * Counts app launches in PlayerPrefs until the game is rated, and shows the rate prompt on every
 * fourth launch.
 */
using UnityEngine;

public class RateController : MonoBehaviour
{
    public Animator animator;

    void Start()
    {
        if (PlayerPrefs.GetInt("isRated", 0) == 0)
        {
            int timesLaunched = PlayerPrefs.GetInt("timesLaunched", 0);
            PlayerPrefs.SetInt("timesLaunched", ++timesLaunched);
            PlayerPrefs.Save();

            // Launches 4, 8 and 12 show the prompt; once isRated is 1, counting stops altogether.
            if (timesLaunched % 4 == 0)
            {
                ShowRateWindow();
            }
        }
    }

    public void ShowRateWindow()
    {
        animator.SetBool("Show", true);
    }

    public void HideRateWindow()
    {
        animator.SetBool("Show", false);
    }
}
