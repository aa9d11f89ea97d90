/*
 * Rebuilds the backpack panel from InventoryDMManager.I.Inventory by clearing the panel's children
 * and then adding one Inventory-tagged cell per item, in list order. It must therefore run after
 * that list is filled.
 */
using UnityEngine;

/// <summary>
/// The panel of the inventory's cells.
/// </summary>
public class InventaryBackPackManager : MonoBehaviour
{
    public static InventaryBackPackManager I;

    [SerializeField] GameObject _panel;

    void Awake()
    {
        I = this;
    }

    public void UpdateInventory()
    {
        ItemManager.ClearScrollPanel(_panel.transform);
        foreach (var item in InventoryDMManager.I.Inventory)
        {
            ShopItemView.AddCell(_panel, item, SelectedItemType.Inventory);
        }
    }
}
