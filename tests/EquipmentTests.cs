/*
 * Drives the deathmatch inventory screen through clicks: a cell click in the purchased or backpack
 * panel selects an item, and a following click on an equipment slot equips it when the slot's body
 * part matches. Open rebuilds the scene for every test and refills the static slots map, which the
 * tests then click directly; the assembly turns off test parallelization, so no two running tests
 * share that map. Results are read through InventoryDMManager.I as equipped ids, the current
 * selection and the children of the backpack panel.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class EquipmentTests
{
    /// <summary>
    /// Hierarchy paths of the purchased and backpack panels; a cell is found by appending the item
    /// id, as in Purchased + "hat".
    /// </summary>
    const string Purchased = "inventory/_purchasedPanel/", Backpack = "backpack/_panel/";

    /// <summary>
    /// Slot views keyed by the body part written into their _equipmentType.
    /// </summary>
    static Dictionary<ClothingBodyPart, InventoryEqupmentItemView> slots;

    /// <summary>
    /// Opens the inventory screen of a player who bought hat, helmet, backpack and ak47 and holds
    /// helmet and backpack in the deathmatch inventory, with a slot for Head, Hand and Backpack.
    /// </summary>
    static void Open()
    {
        Scene.New();
        Scene.Login();
        // The purchases go straight into the backend profile; only the second Login below loads
        // them and items_dm into the client.
        foreach (var shopId in new[] { 1, 2, 4, 6 })
            Scene.Profile.purchased_items_mobile.Add(new Backend.Purchase { shop_id = shopId, count = 1 });
        Scene.Profile.user.items_dm = "{\"I\":[2,4],\"C\":[1,1],\"S\":[0,0],\"E\":[]}";
        Scene.Login();
        Scene.Add<InventaryBackPackManager>("backpack");
        Scene.Add<InventoryEquipmentManager>();
        slots = new Dictionary<ClothingBodyPart, InventoryEqupmentItemView>();
        foreach (var part in new[] { ClothingBodyPart.Head, ClothingBodyPart.Hand, ClothingBodyPart.Backpack })
        {
            // Each slot object is named slot plus the part, such as slotHead, which the backlight
            // test uses to find its backlightObj child.
            slots[part] = Scene.Add<InventoryEqupmentItemView>("slot" + part);
            // The private _equipmentType decides which body part the slot accepts, so it is set by
            // reflection.
            Scene.Field(slots[part], "_equipmentType").SetValue(slots[part], part);
        }
        var screen = new GameObject("inventory");
        // Adding the manager to an inactive object makes Unity run its Awake and OnEnable only at
        // SetActive(true), once the managers and slots above exist.
        screen.SetActive(false);
        screen.AddComponent<InventoryDMManager>();
        screen.SetActive(true);
    }

    static void Click(string cell) => GameObject.Find(cell).GetComponent<ShopItemView>().OnItemClick();

    static string[] Equipment => InventoryDMManager.I.Equipment.Select(i => i.Id).ToArray();

    /// <summary>
    /// Id of the selected item, or null when nothing is selected.
    /// </summary>
    static string Current => InventoryDMManager.I.GetCurrentItem()?.Id;

    [Fact]
    public void EquipsPurchasedItemsOnTheirBodyPartOnly()
    {
        Open();
        Click(Purchased + "hat");
        // The hat is selected but Hand is the wrong body part, so this click equips nothing.
        slots[ClothingBodyPart.Hand].OnItemClick();
        Assert.Empty(Equipment);
        slots[ClothingBodyPart.Head].OnItemClick();
        Click(Purchased + "ak47");
        slots[ClothingBodyPart.Hand].OnItemClick();
        Assert.Equal(new[] { "hat", "ak47" }, Equipment);
    }

    [Fact]
    public void MovesInventoryItemsAndRefreshesTheBackpack()
    {
        Open();
        Click(Purchased + "hat");
        slots[ClothingBodyPart.Head].OnItemClick();
        Click(Backpack + "backpack");
        slots[ClothingBodyPart.Backpack].OnItemClick();
        // Moving the backpack out of the backpack panel leaves only the helmet's cell there.
        Assert.Single(GameObject.Find("backpack/_panel").transform.Cast<Transform>());

        var helmet = GameObject.Find(Backpack + "helmet").GetComponent<ShopItemView>();
        helmet.OnItemClick();
        slots[ClothingBodyPart.Head].OnItemClick();
        // The helmet takes the Head slot from the hat, the inventory ends empty and the helmet's
        // cell loses its item.
        Assert.Equal(new[] { "backpack", "helmet" }, Equipment);
        Assert.Empty(InventoryDMManager.I.Inventory);
        Assert.Null(Scene.Field(helmet, "_item").GetValue(helmet));

        // The first click on the filled Backpack slot selects its item and the second unequips it;
        // with no backpack equipped the panel holds no cells.
        slots[ClothingBodyPart.Backpack].OnItemClick();
        slots[ClothingBodyPart.Backpack].OnItemClick();
        Assert.Equal(new[] { "helmet" }, Equipment);
        Assert.Empty(GameObject.Find("backpack/_panel").transform.Cast<Transform>());
    }

    [Fact]
    public void SelectsMovesTheSelectionAndUnequips()
    {
        Open();
        Click(Purchased + "hat");
        slots[ClothingBodyPart.Head].OnItemClick();
        Click(Purchased + "ak47");
        slots[ClothingBodyPart.Hand].OnItemClick();
        // Clears the selection left from equipping, so the next slot click starts with nothing
        // selected.
        InventoryDMManager.I.ResetCurrentItem();

        slots[ClothingBodyPart.Head].OnItemClick();
        Assert.Equal("hat", Current);
        Assert.Equal(SelectedItemType.Equipment, InventoryDMManager.I.CurentSelectedItemType);
        // A click on another filled slot moves the selection; a second click on the selected slot
        // unequips its item and clears the selection.
        slots[ClothingBodyPart.Hand].OnItemClick();
        Assert.Equal("ak47", Current);
        slots[ClothingBodyPart.Hand].OnItemClick();
        Assert.Equal(new[] { "hat" }, Equipment);
        Assert.Null(Current);
    }

    [Fact]
    public void BacklightsDisabledSlotsAndTheTutorial()
    {
        Open();
        Click(Purchased + "hat");
        slots[ClothingBodyPart.Head].OnItemClick();
        // When both slots are asked to light up, only the empty Hand slot shows its backlight; the
        // filled Head slot keeps it hidden.
        slots[ClothingBodyPart.Head].ToggleBackLight(true);
        slots[ClothingBodyPart.Hand].ToggleBackLight(true);
        Assert.False(Scene.Shown("slotHead/backlightObj"));
        Assert.True(Scene.Shown("slotHand/backlightObj"));
        InventoryEquipmentManager.I.DisableAllBackLIghts();
        Assert.False(Scene.Shown("slotHand/backlightObj"));

        // Deactivating a slot empties its view and drops the selection.
        slots[ClothingBodyPart.Head].gameObject.SetActive(false);
        Assert.Null(Scene.Field(slots[ClothingBodyPart.Head], "_item").GetValue(slots[ClothingBodyPart.Head]));
        Assert.Null(Current);

        Assert.False(Scene.Shown("inventory/_backTutorBtn"));
        // tutor_end 2 is set on the backend and loaded by Login; a slot click then shows the
        // tutorial back button that was hidden before.
        Scene.Profile.user.tutor_end = 2;
        Scene.Login();
        slots[ClothingBodyPart.Hand].OnItemClick();
        Assert.True(Scene.Shown("inventory/_backTutorBtn"));
    }
}
