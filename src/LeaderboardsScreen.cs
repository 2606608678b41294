/*
 * Leaderboard menu screen that shows the local player's nick and country, asks LeaderboardManager
 * for best scores on Show, and builds one row per score once the manager's Scores array is
 * non-null. Rows are found again by their ScoreItemUI tag when clearing, and by device hash when
 * patching the player's own row after a nick or country change. Country flags come from sprites
 * loaded in Start, and their names map to stored country strings by swapping hyphens and spaces.
 * Show therefore needs Start to have filled countries first.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;

public class LeaderboardsScreen : MenuScreen
{
    public GameObject content;
    public GameObject nickBar;

    public Animator bar;
    public Animator backBtn;
    public Slider slider;
    public ScrollRect scrollRect;
    public ScoreItemUI scoreItemPrefab;
    public Transform scoreItemsContainer;
    public Image background;
    public Dropdown countrySelect;

    private List<Dropdown.OptionData> countries;
    /// <summary>
    /// True once rows exist for the current Show, so Update builds them once; Show resets it to
    /// allow a rebuild.
    /// </summary>
    private bool scoreItemsCreated = false;

    public void Start()
    {
        ClearScoreItems();

        LoadCountries();
        countrySelect.ClearOptions();
        countrySelect.AddOptions(countries);
        countrySelect.onValueChanged.AddListener(OnCountryChanged);
    }

    public void Update()
    {
        // Polls every frame until the manager's Scores is non-null, then clears old rows and
        // builds new ones a single time.
        if (!scoreItemsCreated && LeaderboardManager.Instance.Scores != null)
        {
            ClearScoreItems();
            CreateScoreItems();
            scoreItemsCreated = true;
        }
    }

    public override void Show()
    {
        scoreItemsCreated = false;

        content.SetActive(true);
        nickBar.SetActive(true);
        bar.SetBool("Show", true);
        backBtn.SetBool("Show", true);
        background.color = new Color(0.5f, 0.5f, 0.5f);
        nickBar.GetComponentInChildren<InputField>().text = LeaderboardManager.Instance.Nick;
        // Dropdown text uses spaces and stored countries use hyphens, so "New Zealand" matches
        // "New-Zealand". A country with no flag leaves the dropdown as it is. Setting value can
        // fire OnCountryChanged.
        int countryIndex = countries.FindIndex(x => x.text.Replace(" ", "-") == LeaderboardManager.Instance.Country);
        if (countryIndex >= 0)
        {
            countrySelect.value = countryIndex;
        }

        // Only requests scores; the rows appear later, when Update sees Scores filled.
        LeaderboardManager.Instance.GetBestScores();
    }

    public override void Hide()
    {
        content.SetActive(false);
        nickBar.SetActive(false);
        bar.SetBool("Show", false);
        backBtn.SetBool("Show", false);
    }

    public void UpdateScrollRectPosition()
    {
        // The slider runs top to bottom while the scroll position runs bottom to top, so the
        // values are mirrored: slider 0.25 gives position 0.75.
        scrollRect.verticalNormalizedPosition = 1.0f - slider.value;
    }

    public void UpdateSliderValue()
    {
        // Inverse of UpdateScrollRectPosition, keeping the slider in step when the list is
        // dragged.
        slider.value = 1.0f - scrollRect.verticalNormalizedPosition;
    }

    public void OnNickChanged(string nick)
    {
        LeaderboardManager.Instance.ChangeNick(nick);
        RefreshScoretable();
    }

    public void OnCountryChanged(int countryId)
    {
        Debug.Log(countryId);
        // countryId indexes countries directly because Start filled the dropdown from this list in
        // the same order.
        string country = countries[countryId].text.Replace(" ", "-");
        LeaderboardManager.Instance.ChangeCountry(country);
        RefreshScoretable();
    }

    private void RefreshScoretable()
    {
        // Only the player's own row is patched in place; other rows keep the data from the last
        // build, and the loop stops at the first row whose deviceHash matches this device.
        for (int i = scoreItemsContainer.childCount - 1; i >= 0; i--)
        {
            Transform item = scoreItemsContainer.GetChild(i);

            if (item.CompareTag("ScoreItemUI"))
            {
                ScoreItemUI scoreItemUI = item.GetComponent<ScoreItemUI>();

                if (scoreItemUI.deviceHash == LeaderboardManager.Instance.DeviceHash)
                {
                    // Stored countries use hyphens and option texts use spaces, so they are
                    // swapped back before matching; no match keeps the row's old flag.
                    string countryText = LeaderboardManager.Instance.Country.Replace("-", " ");
                    Dropdown.OptionData country = countries.FirstOrDefault(x => x.text == countryText);
                    if (country != null)
                    {
                        scoreItemUI.countryImage.sprite = country.image;
                    }
                    scoreItemUI.nick.text = LeaderboardManager.Instance.Nick;

                    break;
                }
            }
        }
    }

    private void LoadCountries()
    {
        // Each flag sprite becomes one option named after the sprite, with hyphens shown as
        // spaces, so a sprite named Sri-Lanka gives the option Sri Lanka.
        countries = new List<Dropdown.OptionData>();
        Sprite[] spritesheet = Resources.LoadAll<Sprite>("CountryFlags/");

        foreach (Sprite sprite in spritesheet)
        {
            string name = sprite.name.Replace("-", " ");
            countries.Add(new Dropdown.OptionData(name, sprite));
        }
    }

    private void CreateScoreItems()
    {
        for (int i = 0; i < LeaderboardManager.Instance.Scores.Length; i++)
        {
            int position = i + 1;

            ScoreItemUI scoreItem = Instantiate(scoreItemPrefab, scoreItemsContainer);
            scoreItem.transform.localScale = Vector3.one;
            // The sibling index equals the rank, so rank 1 goes to index 1 and index 0 stays with
            // the container's existing first child.
            scoreItem.transform.SetSiblingIndex(position);

            // The row from this device is highlighted, and its deviceHash is kept so
            // RefreshScoretable can find it later.
            if (LeaderboardManager.Instance.Scores[i].deviceHash == LeaderboardManager.Instance.DeviceHash)
            {
                scoreItem.Highlight();
            }

            scoreItem.position.text = position.ToString();
            scoreItem.nick.text = LeaderboardManager.Instance.Scores[i].nick;
            scoreItem.score.text = LeaderboardManager.Instance.Scores[i].score.ToString();
            scoreItem.deviceHash = LeaderboardManager.Instance.Scores[i].deviceHash;

            string countryText = LeaderboardManager.Instance.Scores[i].country.Replace("-", " ");
            // A country with no matching flag leaves the prefab's default image.
            Dropdown.OptionData country = countries.FirstOrDefault(x => x.text == countryText);
            
            if (country != null)
            {
                scoreItem.countryImage.sprite = country.image;
            }
        }
    }

    private void ClearScoreItems()
    {
        // Walks from the last child back and destroys only children tagged ScoreItemUI; every
        // other child stays.
        for (int i = scoreItemsContainer.childCount - 1; i >= 0; i--)
        {
            Transform transform = scoreItemsContainer.GetChild(i);

            if (transform.CompareTag("ScoreItemUI"))
            {
                Destroy(transform.gameObject);
            }
        }
    }
}
