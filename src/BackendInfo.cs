/*
 * Data shapes for the backend's replies: a user's record, purchase counts per shop id, shop
 * entries, and the profile that holds them. Each field name matches a key that the backend stub
 * serializes, and the stub's extra user fields have no counterpart here.
 */
using System.Collections.Generic;

public class ShopItem
{
    public int id;
    public string name_id;
    public int price;
    public string type;
}

public class PurchasedItemsMobile
{
    public int shop_id;
    public int count;
}

public class PurchasedItemsBackensInfo : PurchasedItemsMobile
{
}

public class BackendUser
{
    public int uid;
    public string user_id;
    public string name;
    public int coins;
    public int nick_change;
    /// <summary>
    /// The value 2 marks the tutorial's inventory step, as read by InventoryDMManager.IsTutor.
    /// </summary>
    public int tutor_end;
    public string items;
    public string items_dm;
    public bool has_vip;
    public bool has_premium;
    public int profit;
}

/// <summary>
/// The profile that get_profile.php returns.
/// </summary>
public class BackendInfo
{
    public BackendUser user;
    public List<PurchasedItemsMobile> purchased_items_mobile;
    public List<PurchasedItemsBackensInfo> purchased_items;
}
