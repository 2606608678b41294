/*
 * Shop menu screen that rebuilds one IAPItemUI per IAPManager catalogue entry each time it is
 * shown and displays the owned power-up counts. Counts refresh on Show and whenever IAPManager
 * raises Purchased, which the screen subscribes to for its whole lifetime. The slider and scroll
 * view mirror each other as on the leaderboard.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopScreen : MenuScreen
{
    public GameObject content;
    public Animator bar;
    public Animator backBtn;
    public Image background;

    public Slider slider;
    public ScrollRect scrollRect;
    public IAPItemUI iapItemPrefab;
    public Transform iapItemsContainer;

    public Text bootsCount;
    public Text helmetsCount;
    public Text basketsCount;
    public Text lifesCount;

    public void Start()
    {
        // Unsubscribed in OnDestroy, so the manager keeps no handler pointing at a destroyed
        // screen.
        IAPManager.Instance.Purchased += LoadInventory;
    }

    public void OnDestroy()
    {
        IAPManager.Instance.Purchased -= LoadInventory;
    }

    public override void Show()
    {
        content.SetActive(true);
        bar.SetBool("Show", true);
        backBtn.SetBool("Show", true);
        background.color = new Color(0.5f, 0.5f, 0.5f); // 50% gray

        // Old rows are destroyed before new ones are made, so repeated visits do not stack
        // duplicate rows.
        ClearIAPItems();
        CreateIAPItems();
        LoadInventory();
    }

    public override void Hide()
    {
        content.SetActive(false);
        bar.SetBool("Show", false);
        backBtn.SetBool("Show", false);
    }

    public void UpdateScrollRectPosition()
    {
        // The values are mirrored: slider 0 puts the list at its top, position 1.
        scrollRect.verticalNormalizedPosition = 1.0f - slider.value;
    }

    public void UpdateSliderValue()
    {
        slider.value = 1.0f - scrollRect.verticalNormalizedPosition;
    }

    public void Buy(string iapID)
    {
        IAPManager.Instance.Buy(iapID);
    }

    private void LoadInventory()
    {
        bootsCount.text = IAPManager.Instance.Boots + "x";
        helmetsCount.text = IAPManager.Instance.Headphones + "x";
        basketsCount.text = IAPManager.Instance.Baskets + "x";
        lifesCount.text = IAPManager.Instance.Lifes + "x";
    }

    private void CreateIAPItems()
    {
        for (int i = 0; i < IAPManager.Instance.IAPCollection.Count; i++)
        {
            IAPItemUI iapItemUI = Instantiate(iapItemPrefab, iapItemsContainer);
            iapItemUI.transform.localScale = Vector3.one;
            // Sibling index i + 1 places the rows after the container's first child, in catalogue
            // order.
            iapItemUI.transform.SetSiblingIndex(i + 1);
            iapItemUI.SetIAPItem(IAPManager.Instance.IAPCollection[i]);
        }
    }

    private void ClearIAPItems()
    {
        for (int i = iapItemsContainer.childCount - 1; i >= 0; i--)
        {
            Transform transform = iapItemsContainer.GetChild(i);

            if (transform.CompareTag("IAPItemUI"))
            {
                Destroy(transform.gameObject);
            }
        }
    }
}
