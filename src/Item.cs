/*
 * Item records and their lookup table. Initialize must run before GetItemInfo, which otherwise
 * finds nothing. Across all three lists, a later item with an Id already seen replaces the earlier
 * one in the index; for example, a consumable that shares a gun's Id wins. An unknown id gives
 * null rather than an exception.
 */
using System.Collections.Generic;

public enum ItemType
{
    Clothing,
    Gun,
    Consumables
}

public enum ClothingBodyPart
{
    Head,
    Body,
    Hand,
    Backpack
}

public class Item
{
    public string Id;
    public ItemType Type;
    public string Prefab;
}

public class Clothing : Item
{
    public ClothingBodyPart BodyPart;
}

/// <summary>
/// content.json: the items by kind. Initialize sets each item's Type and indexes them by Id.
/// </summary>
public class ContentInfo
{
    public List<Clothing> Clothing;
    public List<Item> Guns;
    public List<Item> Consumables;

    Dictionary<string, Item> _items = new Dictionary<string, Item>();

    public void Initialize()
    {
        Add(Clothing, ItemType.Clothing);
        Add(Guns, ItemType.Gun);
        Add(Consumables, ItemType.Consumables);
    }

    void Add<T>(List<T> items, ItemType type) where T : Item
    {
        // A null list makes this foreach throw, so every list must be present before Initialize
        // runs.
        foreach (var item in items)
        {
            item.Type = type;
            _items[item.Id] = item;
        }
    }

    public Item GetItemInfo(string id)
    {
        Item item;
        _items.TryGetValue(id, out item);
        return item;
    }
}
