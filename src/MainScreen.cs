/*
 * Main menu screen. On Start it sets the music, sound-effect and control toggles from
 * SoundManager, and its handlers pass toggle changes back to SoundManager, load the Gameplay
 * scene, or open the store page for rating. Show and Hide switch the content and the bottom-button
 * animation, and Show sets the background to white.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MainScreen: MenuScreen
{
    public GameObject content;
    public Animator bottomButtons;
    public Toggle musicBtn;
    public Toggle soundFxBtn;
    public Toggle controlBtn;
    public Image background;

    public void Start()
    {
        // Setting isOn can raise the toggles' change events, so the saved values must be read
        // before any handler depends on them.
        musicBtn.isOn = SoundManager.Instance.Music;
        soundFxBtn.isOn = SoundManager.Instance.SoundFx;
        controlBtn.isOn = SoundManager.Instance.AltControl;
    }

    public void OnPlayBtnClick()
    {
        SceneManager.LoadScene("Gameplay");
    }

    public void OnMusicBtnClick(bool enabled)
    {
        SoundManager.Instance.SetMusic(enabled);
    }

    public void OnSoundFxBtnClick(bool enabled)
    {
        SoundManager.Instance.SetSoundFX(enabled);
    }

    public void OnControlBtnClick(bool enabled)
    {
        SoundManager.Instance.SetControlType(enabled);
    }

    public void OnRateBtnClick()
    {
        Application.OpenURL("market://details?id=example.studio.game");
        // Saving isRated as 1 stops RateController from counting launches and prompting again.
        PlayerPrefs.SetInt("isRated", 1);
        PlayerPrefs.Save();
    }

    public override void Show()
    {
        content.SetActive(true);
        bottomButtons.SetBool("Show", true);
        background.color = Color.white;
    }

    public override void Hide()
    {
        content.SetActive(false);
        bottomButtons.SetBool("Show", false);
    }
}
