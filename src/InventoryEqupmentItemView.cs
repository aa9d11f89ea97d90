/*
 * Equipment slot for one body part on the deathmatch inventory screen. Clicking it while a
 * purchased or inventory item is current moves that item here if its type fits, unequipping
 * whatever the slot held; otherwise the click selects the slot's item, or unequips it if it is
 * already the selected equipment item. Selection state is shared through the InventoryDMManager
 * singleton: current item, its source view, selected item type and a list of select sprites that
 * ItemManager.UnSelectAllItems hides. The backpack slot also refreshes the backpack inventory view
 * when its content changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class InventoryEqupmentItemView : ShopItemView {

    /// <summary>
    /// IsLegalBodyPart compares clothing against this value, and guns fit only a Hand slot.
    /// </summary>
    [SerializeField] ClothingBodyPart _equipmentType;
    [SerializeField] GameObject backlightObj;

    public int index;

    public ClothingBodyPart GetEquipmType()
    {
        return _equipmentType;
    }

    /// <summary>
    /// Registers the item in equipment and adds this slot's select sprite to the shared list, so
    /// UnSelectAllItems can hide it. initByClick also refreshes the backpack view when this is the
    /// backpack slot.
    /// </summary>
    public override void InitItem(string id, bool initByClick, string type = null)
    {
        _ico.gameObject.SetActive(true);
        BaseInit(id, type);
        InventoryDMManager.I.AddItemToEquipment(_item);
        InventoryDMManager.I.selectSpritesRef.Add(_selectTexture);
        if (initByClick)
        {
            IfBackPackChange();
        }
    }

    public override void OnItemClick()
    {        
        // With no current item the click only selects this slot's own item; with one, the branch
        // depends on where that item came from.
        if (InventoryDMManager.I.GetCurrentItem() != null)
        {
            InventoryEquipmentManager.I.DisableAllBackLIghts();
            // Example: with a purchased gun current that is in neither inventory nor equipment, a
            // click on the Hand slot unequips the slot's old item and fills the slot with the gun.
            if (InventoryDMManager.I.CurentSelectedItemType == SelectedItemType.Purchased)
            {
                //item not exis in inventory and equipment                 
                if (!InventoryDMManager.I.IfInventoryHasItem(InventoryDMManager.I.GetCurrentItem()) )
                {
                    if (!InventoryDMManager.I.IfEquipmentHasItem(InventoryDMManager.I.GetCurrentItem()) )
                    {
                        //item type is legal
                        if (IsLegalBodyPart())
                        {
                            if (_item != null)
                            {
                                InventoryDMManager.I.RemoveItemFromEquipment(_item);
                            }
                            InitItem(InventoryDMManager.I.GetCurrentItem().Id, true);
                        }
                        else
                        {                            
                            // If the item does not fit, an empty slot ignores the click, while a
                            // filled slot goes to ChooseItem.
                            if (_item != null)
                            {
                                ChooseItem();
                            }
                        }                        
                    }
                    else
                    {                    
                        ChooseItem();
                    }                    
                }
                else
                {  
                    ChooseItem();                    
                }

            }            
            //working with items from inventory
            else if (InventoryDMManager.I.CurentSelectedItemType == SelectedItemType.Inventory){
                if (!InventoryDMManager.I.IfEquipmentHasItem(InventoryDMManager.I.GetCurrentItem()))// item not exists in equipment
                {
                    if (IsLegalBodyPart())
                    {
                        if (_item != null)
                        {                            
                            InventoryDMManager.I.RemoveItemFromEquipment(_item);
                        }
                        // InitItem reads the Id through GetCurrentItem after the inventory
                        // removal, so this relies on the item staying current; the source
                        // inventory cell is cleared last.
                        InventoryDMManager.I.RemoveItemFromInventory(InventoryDMManager.I.GetCurrentItem());
                        InitItem(InventoryDMManager.I.GetCurrentItem().Id, true);
                        InventoryDMManager.I.GetCurrentShopItemView().UnInitItem();
                    }
                    else
                    {                        
                        if(_item != null)
                        {
                            ChooseItem();
                        }
                    }
                }
                else
                {
                    ChooseItem();
                }
            }
            else if (InventoryDMManager.I.CurentSelectedItemType == SelectedItemType.Equipment)
            {
                ChooseItem();
            }
        }
        else
        {            
            if (_item != null)
            {                
                SelectItem(true);                   
            }            
        }

        if (InventoryDMManager.IsTutor)
        {
            InventoryDMManager.I.EnableBackTutroBtn();
        }  
    }

    bool IsLegalBodyPart()
    {
        bool res = false;
        // Example: a Clothing item with BodyPart Head fits only a Head slot; a Clothing-typed item
        // that is not a Clothing instance stays illegal.
        if (InventoryDMManager.I.GetCurrentItem().Type == ItemType.Clothing)
        {
            Clothing c = InventoryDMManager.I.GetCurrentItem() as Clothing;
            if (c != null)
                if (c.BodyPart == _equipmentType)
                {
                    res = true;
                }
        }

        if (InventoryDMManager.I.GetCurrentItem().Type == ItemType.Gun && _equipmentType == ClothingBodyPart.Hand)
        {
            res = true;
        }
        
        return res;
    }


    void ChooseItem()
    {        
        if ( _item != null)
        {            
            // Clicking the slot whose item is already the selected equipment item unequips it,
            // clears the slot and refreshes the backpack view if needed.
            if (InventoryDMManager.I.CurentSelectedItemType == SelectedItemType.Equipment && InventoryDMManager.I.GetCurrentItem() == _item)
            {                
                InventoryDMManager.I.RemoveItemFromEquipment(_item);
                UnInitItem();
                IfBackPackChange();
            }
            else
            {                
                // Every registered highlight is hidden before this one is shown.
                ItemManager.UnSelectAllItems(InventoryDMManager.I.selectSpritesRef);
                SelectItem(true);
            }

        }
    }

    /// <summary>
    /// Showing the highlight makes this slot's item the shared current item with type Equipment;
    /// hiding it resets the current item and type to None, whichever view owned them.
    /// </summary>
    public override void SelectItem(bool flag)
    {
        _selectTexture.gameObject.SetActive(flag);
        if (flag)
        {
            InventoryDMManager.I.SetupCurrentItem(_item, _icoName, this);
            InventoryDMManager.I.SetSelectedItemType(SelectedItemType.Equipment);
        }
        else
        {
            InventoryDMManager.I.ResetCurrentItem();
            InventoryDMManager.I.SetSelectedItemType(SelectedItemType.None);
        }
    }

    public override void UnInitItem()
    {
        if (_item != null)
        {            
            _item = null;
        }
        _ico.gameObject.SetActive(false);
        _itemType = string.Empty;
        _icoName = String.Empty;
        // Because of this call, clearing any slot also resets the shared current item and
        // selection type.
        SelectItem(false);
    }

    public void IfBackPackChange()
    {
        if (_equipmentType == ClothingBodyPart.Backpack)
        {
            InventaryBackPackManager.I.UpdateInventory();
        }
    }

    public void OnDisable()
    {
        // Disabling clears the slot's view and selection without calling RemoveItemFromEquipment,
        // then drops this slot's sprite from the shared list.
        UnInitItem();
        InventoryDMManager.I.selectSpritesRef.Remove(_selectTexture);
    }

    public void ToggleBackLight(bool flag)
    {
        // The backlight stays off on the slot whose item is already the current item.
        if (flag && InventoryDMManager.I.GetCurrentItem() == _item)
            return;
        backlightObj.SetActive(flag);
    }
}
