/*
 * Checks ItemManager's catalogue lookups, its static helpers, the loading of the deathmatch
 * inventory and of purchases, and buying with coins. Each test except the static-helper one builds
 * a fresh scene with Scene.New; changes made on the backend profile or through PHPNetwork reach
 * the client only after Frames.Play or a new Scene.Login. Coins and tutorial progress are read
 * back from DataKeeper.BackendInfo on the client and from Scene.Profile on the backend.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class ItemManagerTests
{
    [Fact]
    public void LoadsTheCatalogueAndKeepsOneItemManager()
    {
        Scene.New();
        // A second ItemManager added after the one from Scene.New must not replace ItemManager.I,
        // and its Info stays null.
        var second = Scene.Add<ItemManager>();
        Frames.Play();
        Assert.NotSame(second, ItemManager.I);
        Assert.Null(second.Info);
        var hat = Assert.IsType<Clothing>(ItemManager.I.Info.GetItemInfo("hat"));
        Assert.Equal(ClothingBodyPart.Head, hat.BodyPart);
        Assert.Equal(ItemType.Clothing, hat.Type);
        Assert.Equal(ItemType.Gun, ItemManager.I.Info.GetItemInfo("ak47").Type);
        // An unknown id gives null rather than an error.
        Assert.Null(ItemManager.I.Info.GetItemInfo("nothing"));

        // Shop id 6 maps to ak47, while coins1000 has no catalogue item.
        DataKeeper.ShopItems = new List<ShopItem> { new ShopItem { id = 6, name_id = "ak47" }, new ShopItem { id = 200, name_id = "coins1000" } };
        Assert.Equal("ak47", ItemManager.I.GetItemByShopItemId(6).Id);
        // One result per shop item in list order, with null where the catalogue has no match.
        Assert.Equal(new[] { "ak47", null }, ItemManager.I.GetListItemsByIds(DataKeeper.ShopItems).Select(i => i?.Id));
    }

    [Fact]
    public void GivesGunsTheirAmmoClearsPanelsAndHidesSelections()
    {
        // These helpers need no scene; each gun id has its own fixed ammo count.
        Assert.Equal(60, ItemManager.GetAmmoCountForGun("ak47"));
        Assert.Equal(14, ItemManager.GetAmmoCountForGun("mapleBow"));
        Assert.Equal(21, ItemManager.GetAmmoCountForGun("longBow"));
        Assert.Equal(12, ItemManager.GetAmmoCountForGun("crossbow"));
        Assert.Equal(21, ItemManager.GetAmmoCountForGun("slingshot"));

        var panel = new GameObject("panel");
        new GameObject("a").transform.SetParent(panel.transform);
        new GameObject("b").transform.SetParent(panel.transform);
        ItemManager.ClearScrollPanel(panel.transform);
        Assert.Empty(panel.transform.Cast<Transform>());

        var sprite = Scene.Add<tk2dSlicedSprite>();
        // The null entry is passed over without error, and the sprite's object is deactivated.
        ItemManager.UnSelectAllItems(new List<tk2dSlicedSprite> { null, sprite });
        Assert.False(sprite.gameObject.activeSelf);
    }

    [Fact]
    public void WaitsForTheDeathmatchInventory()
    {
        Scene.New();
        Scene.Login();
        Assert.Null(ItemManager.I._item_dm);
        // SetItems stores the inventory on the backend; only the Login after it loads it into
        // _item_dm.
        PHPNetwork.I.SetItems(DataKeeper.BackendInfo.user.uid, "[]", "{\"I\":[6,1],\"C\":[1,2],\"S\":[0,1],\"E\":[1]}");
        Scene.Login();
        Assert.Equal(new short[] { 6, 1 }, ItemManager.I._item_dm.I);
        Assert.Equal(new byte[] { 1, 2 }, ItemManager.I._item_dm.C);
        Assert.Equal(new byte[] { 0, 1 }, ItemManager.I._item_dm.S);
        Assert.Equal(new short[] { 1 }, ItemManager.I._item_dm.E);
    }

    [Fact]
    public void KnowsWhatIsPurchased()
    {
        Scene.New();
        Scene.Login();
        // 1000 coins are set on the backend profile so all three purchases go through; Frames.Play
        // lets the requests finish.
        Scene.Profile.user.coins = 1000;
        var uid = DataKeeper.BackendInfo.user.uid;
        foreach (var shopId in new[] { 6, 9, 5 })
            PHPNetwork.I.PurchaseItem(uid.ToString(), shopId);
        Frames.Play();
        var ak47 = ItemManager.I.Info.GetItemInfo("ak47");
        Assert.True(ItemManager.I.IsItemPurchased(ak47));
        Assert.False(ItemManager.I.IsItemPurchased(ItemManager.I.Info.GetItemInfo("hat")));
        // IsItemPurchased also takes a shop id; 9 is the medkit that is consumed below.
        Assert.True(ItemManager.I.IsItemPurchased(9));
        Assert.Equal(new[] { "ak47", "medkit" }, ItemManager.I.GetAllPurchasedItems().Select(i => i.Id));

        // Using up one of shop id 9 and logging in again leaves ak47 as the only purchased item.
        PHPNetwork.I.ConsumePurchasedItem(uid, 9, 1);
        Scene.Login();
        Assert.Equal(new[] { ak47 }, ItemManager.I.GetAllPurchasedItems());
        Assert.Equal(160, ItemManager.I.GetMobilePackIdByStringName("survivalPack"));
        // Pack lookup by name gives the mobile pack id, or -1 when no pack matches.
        Assert.Equal(-1, ItemManager.I.GetMobilePackIdByStringName("nothing"));
    }

    [Fact]
    public void BuysWithEnoughCoinsElseOpensTheGoldMenu()
    {
        Scene.New();
        var shop = Scene.Add<MenuShopManager>("shop");
        Scene.Login();
        // tutor_end 1 is loaded by the second Login, so the purchase below can advance it.
        Scene.Profile.user.tutor_end = 1;
        Scene.Login();
        var ak47 = ItemManager.I.Info.GetItemInfo("ak47");
        ItemManager.I.PurchaseItem(ak47);
        // PurchBlockWindow stays shown while the request is pending and closes once Frames.Play
        // completes it.
        Assert.True(shop.PurchBlockWindow.activeSelf);
        Frames.Play();
        Assert.False(shop.PurchBlockWindow.activeSelf);
        Assert.True(ItemManager.I.IsItemPurchased(ak47));
        // Coins go from the new player's 100 to 50, so ak47 costs 50 here; the tutorial moves from
        // 1 to 2 and its inventory button appears.
        Assert.Equal(50, DataKeeper.BackendInfo.user.coins);
        Assert.Equal(2, DataKeeper.BackendInfo.user.tutor_end);
        Assert.True(Scene.Shown("shop/_inventoryTutorBtn"));

        // With 50 coins the jeep is not bought: the gold purchase menu opens, coins stay 50 and no
        // purchase with shop id 5 is recorded.
        ItemManager.I.PurchaseItem(ItemManager.I.Info.GetItemInfo("jeep"));
        Frames.Play();
        Assert.True(Scene.Shown("gold/_purchaseMenu"));
        Assert.Equal(50, Scene.Profile.user.coins);
        Assert.DoesNotContain(Scene.Profile.purchased_items_mobile, p => p.shop_id == 5);
    }
}
