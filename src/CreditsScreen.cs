/*
 * Menu screen that switches its content on or off, drives the bar and back-button show animations,
 * dims the shared background to mid gray when shown, and opens an external page from a button.
 */
using UnityEngine;
using UnityEngine.UI;

public class CreditsScreen: MenuScreen
{
    public GameObject content;
    public Animator bar;
    public Animator backBtn;
    public Image background;

    public override void Show()
    {
        content.SetActive(true);
        bar.SetBool("Show", true);
        backBtn.SetBool("Show", true);
        background.color = new Color(0.5f, 0.5f, 0.5f);
    }

    public override void Hide()
    {
        content.SetActive(false);
        bar.SetBool("Show", false);
        backBtn.SetBool("Show", false);
    }

    public void OnPelveRioGamesBtnClick()
    {
        Application.OpenURL("http://studio.example");
    }
}
