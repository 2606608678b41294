/*
 * In-game pause panel that shows power-up counts from IAPManager and lets the player spend one to
 * switch it on for the monkey. Resume saves the inventory and starts the hide animation, and the
 * game is unpaused only when that animation reports its end through OnHideAnimationEnd.
 */
using UnityEngine;
using UnityEngine.UI;

public class PauseScreen : MonoBehaviour
{
    public Animator form;

    public Text bootsCount;
    public Text headphonesCount;
    public Text basketsCount;
    public Button bootsBtn;
    public Button headphonesBtn;
    public Button basketBtn;

    public Monkey monkey;

    public void Show()
    {
        LoadInventory();
        form.SetBool("Show", true);
    }

    public void Hide()
    {
        // Saves the counts spent through the use buttons before the panel closes.
        IAPManager.Instance.SaveInventory();
        form.SetBool("Show", false);
    }

    public void OnMenuBtnClick()
    {
        GameController.Instance.ReturnToMenu();
    }

    public void OnHideAnimationEnd()
    {
        GameController.Instance.Pause(false);
    }

    public void OnResumeBtnClick()
    {
        Hide();
    }

    private void LoadInventory()
    {
        bootsCount.text = IAPManager.Instance.Boots + "x";
        headphonesCount.text = IAPManager.Instance.Headphones + "x";
        basketsCount.text = IAPManager.Instance.Baskets + "x";

        // A button works only with stock left and its power-up not already on, so using one
        // disables it: Boots 1 becomes 0 and that button turns off.
        bootsBtn.interactable = IAPManager.Instance.Boots > 0 && !monkey.BootsEnabled;
        headphonesBtn.interactable = IAPManager.Instance.Headphones > 0 && !monkey.HeadphonesEnabled;
        basketBtn.interactable = IAPManager.Instance.Baskets > 0 && !monkey.ExtraBasketEnabled;
    }

    public void UseBootsBtnClick()
    {
        monkey.BootsEnabled = true;
        // LoadInventory runs after each use so the counts and buttons reflect the spend at once.
        IAPManager.Instance.Boots -= 1;
        LoadInventory();
    }

    public void UseBasketBtnClick()
    {
        monkey.ExtraBasketEnabled = true;
        IAPManager.Instance.Baskets -= 1;
        LoadInventory();
    }

    public void UseHeadphonesBtnClick()
    {
        monkey.HeadphonesEnabled = true;
        IAPManager.Instance.Headphones -= 1;
        LoadInventory();
    }
}
