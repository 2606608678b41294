/*
 * Menu navigation hub: it starts the menu music, hides the current screen and shows the one named
 * in NavigateTo, and maps Escape to returning to main, or to quitting when main is already shown.
 */
using UnityEngine;

public class MenuController : MonoBehaviour
{
    public MainScreen main;
    public LeaderboardsScreen leaderboards;
    public ShopScreen shop;
    public CreditsScreen credits;

    public AudioClip menuMusic;

    public MenuScreen current;

    /// <summary>
    /// Being static, a page can be requested before this controller exists; Update opens it once
    /// and then clears it.
    /// </summary>
    public static string LoadPage = null;

    public void Start()
    {
        SoundManager.Instance.PlayBackgroundMusic(menuMusic);
    }

    public void Update()
    {
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            if (current != main)
            {
                NavigateTo("main");
            }
            else
            {
                Application.Quit();
            }
        }

        if (LoadPage != null)
        {
            NavigateTo(LoadPage);
            LoadPage = null;
        }
    }

    public void NavigateTo(string screen)
    {
        if (current != null)
        {
            current.Hide();
        }

        // An unknown name leaves current unchanged, so the screen that was just hidden is shown
        // again.
        switch (screen)
        {
            case "credits":     current = credits; break;
            case "leaderboards": current = leaderboards; break;
            case "shop":        current = shop; break;
            case "main":        current = main; break;
        }

        current.Show();
    }
}
