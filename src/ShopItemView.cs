/*
 * A shop item cell that binds to one item and knows which list it sits in. InitItem looks up the
 * item and adds the cell's highlight sprite to a list that InventoryDMManager shares across cells.
 * A click first hides every highlight in that list, then selects this cell. Selecting tells
 * InventoryDMManager the item, its icon name and this cell's list type.
 */
using System;
using UnityEngine;

/// <summary>
/// An item cell. It knows which list it is in; a click selects its item with that type.
/// </summary>
public class ShopItemView : MonoBehaviour
{
    [SerializeField] protected tk2dSprite _ico;
    [SerializeField] protected tk2dSlicedSprite _selectTexture;

    public SelectedItemType ListType;

    protected Item _item;
    protected string _icoName;
    protected string _itemType;

    public static void AddCell(GameObject panel, Item item, SelectedItemType listType)
    {
        // The name only labels the object, so panel "Weapons" and id "ak" give "Weapons/ak".
        // SetParent below does the actual nesting.
        var cell = new GameObject(panel.name + "/" + item.Id).AddComponent<ShopItemView>();
        cell.transform.SetParent(panel.transform);
        // SelectItem reports this value, so it is set before the cell can be clicked.
        cell.ListType = listType;
        cell.InitItem(item.Id, false);
    }

    public virtual void InitItem(string id, bool initByClick, string type = null)
    {
        _ico.gameObject.SetActive(true);
        BaseInit(id, type);
        // Registering the sprite here is what lets a click on another cell hide this highlight.
        InventoryDMManager.I.selectSpritesRef.Add(_selectTexture);
    }

    protected void BaseInit(string id, string type)
    {
        _item = ItemManager.I.Info.GetItemInfo(id);
        _icoName = id;
        _itemType = type;
    }

    public virtual void OnItemClick()
    {
        // Unselecting first keeps only one highlight visible. In the reverse order this cell would
        // be hidden too.
        ItemManager.UnSelectAllItems(InventoryDMManager.I.selectSpritesRef);
        SelectItem(true);
    }

    public virtual void SelectItem(bool flag)
    {
        _selectTexture.gameObject.SetActive(flag);
        // Passing false only hides the highlight. It leaves InventoryDMManager's current item as
        // it was.
        if (flag)
        {
            InventoryDMManager.I.SetupCurrentItem(_item, _icoName, this);
            InventoryDMManager.I.SetSelectedItemType(ListType);
        }
    }

    public virtual void UnInitItem()
    {
        _item = null;
        _ico.gameObject.SetActive(false);
        _itemType = String.Empty;
        _icoName = String.Empty;
    }
}
