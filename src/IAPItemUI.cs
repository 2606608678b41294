/*
 * One shop row: SetIAPItem copies an item's texts into the labels and keeps the item, so Click can
 * pass its unityId to IAPManager.Buy.
 */
using UnityEngine;
using UnityEngine.UI;

public class IAPItemUI : MonoBehaviour
{
    public Image icon;
    public Text title;
    public Text description;
    public Text price;

    private IAPManager.IAPItem iapItem;

    public void SetIAPItem(IAPManager.IAPItem iapItem)
    {
        this.iapItem = iapItem;

        title.text = iapItem.title;
        description.text = iapItem.description;
        price.text = iapItem.price;
        // A null iconPath clears the sprite; otherwise the icon is loaded from Resources under
        // IAPIcons.
        icon.sprite = iapItem.iconPath != null ? Resources.Load<Sprite>("IAPIcons/" + iapItem.iconPath) : null;
    }

    public void Click()
    {
        IAPManager.Instance.Buy(iapItem.unityId);
    }
}
