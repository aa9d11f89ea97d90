/*
 * Shows the selected shop item's price on a label, or "purchased" once ItemManager reports that it
 * is owned.
 */
using UnityEngine;

public class MenuShopManager : MonoBehaviour
{
    public static MenuShopManager I;

    public Item _currentItem;
    public GameObject PurchBlockWindow;

    [SerializeField] GameObject _inventoryTutorBtn;
    [SerializeField] tk2dTextMesh _priceLabel;

    void Awake()
    {
        I = this;
    }

    /// <summary>
    /// Shows the item's price, or that it is bought.
    /// </summary>
    public void UpdateItemInfo(Item item)
    {
        // The item is stored before the null check, so passing null clears the selection but
        // leaves the label's old text.
        _currentItem = item;
        if (item != null)
        {
            _priceLabel.text = ItemManager.I.IsItemPurchased(item) ? "purchased" : ItemManager.I.GetShopItemByItem(item).price.ToString();
        }
    }

    public void EnableInventoryTutrorBtn()
    {
        _inventoryTutorBtn.SetActive(true);
    }
}
