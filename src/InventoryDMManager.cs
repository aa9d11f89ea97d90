using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The deathmatch inventory screen: the current selection, the inventory read from
/// ItemManager._item_dm when the screen opens, the equipment, and the purchased items' cells.
/// </summary>
public class InventoryDMManager : MonoBehaviour
{
    public static InventoryDMManager I;

    [SerializeField] GameObject _purchasedPanel;
    [SerializeField] GameObject _backTutorBtn;

    public List<tk2dSlicedSprite> selectSpritesRef = new List<tk2dSlicedSprite>();
    public List<Item> Inventory = new List<Item>();
    public List<Item> Equipment = new List<Item>();

    public SelectedItemType CurentSelectedItemType { get; private set; }

    Item _currentItem;
    ShopItemView _currentView;

    /// <summary>
    /// True while the tutorial is at its inventory step (tutor_end 2, set after the first purchase).
    /// </summary>
    public static bool IsTutor
    {
        get { return DataKeeper.BackendInfo.user.tutor_end == 2; }
    }

    void Awake()
    {
        I = this;
    }

    /// <summary>
    /// This runs on every enable, so Inventory is rebuilt from scratch each time, and removals made
    /// through RemoveItemFromInventory last only until the next opening unless _item_dm changes as
    /// well.
    /// </summary>
    void OnEnable()
    {
        Inventory.Clear();
        if (ItemManager.I._item_dm != null)
        {
            foreach (var shopId in ItemManager.I._item_dm.I)
            {
                Inventory.Add(ItemManager.I.GetItemByShopItemId(shopId));
            }
        }
        // This must follow the fill above, because the backpack panel reads Inventory.
        InventaryBackPackManager.I.UpdateInventory();

        ItemManager.ClearScrollPanel(_purchasedPanel.transform);
        foreach (var item in ItemManager.I.GetAllPurchasedItems())
        {
            ShopItemView.AddCell(_purchasedPanel, item, SelectedItemType.Purchased);
        }
    }

    public Item GetCurrentItem()
    {
        return _currentItem;
    }

    public ShopItemView GetCurrentShopItemView()
    {
        return _currentView;
    }

    public void SetupCurrentItem(Item item, string icoName, ShopItemView view)
    {
        _currentItem = item;
        _currentView = view;
    }

    /// <summary>
    /// After this call, GetCurrentItem and GetCurrentShopItemView return null until the next
    /// SetupCurrentItem.
    /// </summary>
    public void ResetCurrentItem()
    {
        SetupCurrentItem(null, null, null);
    }

    public void SetSelectedItemType(SelectedItemType type)
    {
        CurentSelectedItemType = type;
    }

    /// <summary>
    /// Item does not override Equals, so these checks and removals match by instance. A shop id
    /// listed twice in _item_dm puts the same instance in Inventory twice, and Remove drops only
    /// one of them.
    /// </summary>
    public bool IfInventoryHasItem(Item item)
    {
        return Inventory.Contains(item);
    }

    public bool IfEquipmentHasItem(Item item)
    {
        return Equipment.Contains(item);
    }

    public void AddItemToEquipment(Item item)
    {
        Equipment.Add(item);
    }

    public void RemoveItemFromEquipment(Item item)
    {
        Equipment.Remove(item);
    }

    public void RemoveItemFromInventory(Item item)
    {
        Inventory.Remove(item);
    }

    public void EnableBackTutroBtn()
    {
        _backTutorBtn.SetActive(true);
    }
}
