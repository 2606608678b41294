/*
 * Drives the game over panel. It shows the score, best score and lives, and polls the leaderboard
 * until a ranking position is known. It offers revive, buy-life and rewarded-video options. Revive
 * runs through the hide animation: OnReviveBtnClick starts it, and OnHideAnimationEnd spends a
 * life and calls GameController.Revive. It subscribes to purchase and video reward events in Start
 * and unsubscribes in OnDestroy.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameOverScreen : MonoBehaviour
{
    public Animator form;
    public Text score;
    public Text best;

    public Button reviveBtn;
    public Text lifesLeft;

    public Text positionText;
    public GameObject rankingBtn;
    public Button buyLifeBtn;
    public GameObject bonusPanel;

    void Start()
    {
        IAPManager.Instance.Purchased += UpdateLifes;
        AdManager.Instance.OnVideoAdReward += AdManager_OnVideoAdReward;
    }

    public void OnDestroy()
    {
        IAPManager.Instance.Purchased -= UpdateLifes;
        AdManager.Instance.OnVideoAdReward -= AdManager_OnVideoAdReward;
    }

    public void Show()
    {
        // "D6" pads to six digits, so 1234 shows as 001234.
        score.text = GameController.Instance.Score.ToString("D6");
        best.text = LeaderboardManager.Instance.PreviousBest.ToString("D6");

        UpdateLifes();

        // The bonus panel appears only when a video ad is ready, and it is hidden on click so it
        // can't be pressed twice.
        bonusPanel.SetActive(AdManager.Instance.IsVideoAdReady);
        // Hiding the ranking button re-arms the polling in Update for this showing.
        rankingBtn.SetActive(false);
        form.SetBool("Show", true);
    }
    
    private void AdManager_OnVideoAdReward()
    {
        // The granted life is added before reviving, so the life spent in OnHideAnimationEnd
        // leaves the count unchanged.
        IAPManager.Instance.Lifes ++;
        OnReviveBtnClick();
    }

    void UpdateLifes()
    {
        // At zero lives the buy button replaces the revive button.
        reviveBtn.gameObject.SetActive(IAPManager.Instance.Lifes > 0);
        buyLifeBtn.gameObject.SetActive(IAPManager.Instance.Lifes == 0);
        lifesLeft.text = IAPManager.Instance.Lifes + "x";
    }

    void Update()
    {
        // Runs each frame until a position above 0 arrives; activating rankingBtn marks the text
        // as written.
        if (form.GetBool("Show") && !rankingBtn.activeSelf && LeaderboardManager.Instance.PositionInRanking > 0)
        {
            switch (LeaderboardManager.Instance.PositionInRanking)
            {
                case 1:
                    positionText.text = "You are 1st in global ranking!";
                    break;

                case 2:
                    positionText.text = "You are 2nd in global ranking!";
                    break;

                case 3:
                    positionText.text = "You are 3rd in global ranking!";
                    break;

                // 9999 is treated as being outside the ranking.
                case 9999:
                    positionText.text = "You are out of global ranking :(";
                    break;

                default:
                    positionText.text = $"You are {LeaderboardManager.Instance.PositionInRanking}th in global ranking!";
                    break;
            }

            rankingBtn.SetActive(true);
        }
    }

    public void OnRetryBtnClick()
    {
        GameController.Instance.Restart();
    }

    public void OnReviveBtnClick()
    {
        // Clearing the flag starts the hide animation, and its end handler performs the actual
        // revive.
        form.SetBool("Show", false);
    }
    
    public void OnHideAnimationEnd()
    {
        IAPManager.Instance.Lifes--;
        IAPManager.Instance.SaveInventory();
        GameController.Instance.Revive();
    }

    public void OnRankingBtnClick()
    {
        MenuController.LoadPage = "leaderboards";
        GameController.Instance.ReturnToMenu();
    }

    public void OnBuyBtnClick()
    {
        IAPManager.Instance.Buy("life_5x");
    }

    public void OnGetBonusBtnClick()
    {
        bonusPanel.SetActive(false);
        AdManager.Instance.ShowVideoAd();
    }
}
