/*
 * Persistent singleton that loads the item catalogue from the content text asset, waits for the
 * backend user's deathmatch inventory JSON, and answers lookups between catalogue Items, shop
 * entries and purchase records. Items map to shop entries by name_id, and shop entries map to
 * purchases by shop id, searching lists held in DataKeeper. Static helpers clear scroll panels,
 * hide select sprites and give an ammo count per gun id.
 */
using System.Collections;
using System;
using System.Collections.Generic;
using JsonFx.Json;
using UnityEngine;


public class ItemManager : MonoBehaviour
{
    public static ItemManager I; // sigleton

    public ContentInfo Info { get; private set; } //All content.json

    public InventoryInfoDeathMatch _item_dm{ get; private set; }

    public void Awake()
    {
        // The first instance is kept and carried across scene loads; any later duplicate destroys
        // itself.
        if (I == null)
        {
            I = this;
            DontDestroyOnLoad(gameObject);
        }
        else
            Destroy(gameObject);

    }


    public void Start()
	{
        LoadContent();
    }


    public void LoadContent()
    {
        
        var contentJson = (TextAsset)Resources.Load("content");     
        if (!string.IsNullOrEmpty(contentJson.text))                
			Info = JsonReader.Deserialize<ContentInfo>(contentJson.text);

        Info.Initialize();
        // InitItemDm only starts polling, so _item_dm may still be null after LoadContent returns.
        InitItemDm();
	}


    public IEnumerator InitItemForDm()
    {
        // Clearing first makes _item_dm read null until the backend string arrives; the loop
        // checks every 0.1 seconds with no time limit.
        _item_dm = null;

        while (DataKeeper.BackendInfo.user.items_dm == null)
        {
            yield return new WaitForSeconds(0.1f);
        }
        _item_dm = JsonReader.Deserialize<InventoryInfoDeathMatch>( DataKeeper.BackendInfo.user.items_dm);
       
      
    }

    public void InitItemDm()
    {
        StartCoroutine("InitItemForDm");
    }


    public List<Item> GetListItemsByIds(List<ShopItem> shopItems)
    {
        List<Item> items = new List<Item>();
        for (int i = 0; i < shopItems.Count; i++)
        {
            Item _item = Info.GetItemInfo(shopItems[i].name_id);           
            items.Add(_item);
        }
        return items;
    }

    public bool IsItemPurchased(Item _item)
    {
        // Resolves the Item to its shop entry by name_id, then looks for a purchase record with
        // that shop id.
        return DataKeeper.BackendInfo.purchased_items_mobile.Find(x => x.shop_id == GetShopItemByItem(_item).id) != null;
    }


    public bool IsItemPurchased(int _itemID)
    {
        return DataKeeper.BackendInfo.purchased_items_mobile.Find(x => x.shop_id == _itemID) != null;
    }


    public void PurchaseItem(Item item)
    {
        ShopItem shItem = I.GetShopItemByItem(item);
		// The coin check is local; when coins cover the price the request goes to the server,
		// otherwise the gold purchase menu opens.
		if(DataKeeper.BackendInfo.user.coins >= shItem.price){
			PHPNetwork.I.PurchaseItem(DataKeeper.BackendInfo.user.uid.ToString(), shItem.id);                                   
		} else{
            PurchaseGoldManager.I.OpenPurchaseMenu();
        }
    }


    //This method returns list of Items, and make sure that count of consumables > 0
    public List<Item> GetAllPurchasedItems()
    {
        List<Item> _items = new List<Item>();        
        // Example: a consumable with purchase count 0 is left out, a clothing item whose Prefab is
        // "car" is skipped, and any other resolved item is added once per purchase record.
        for (int i = 0; i < DataKeeper.BackendInfo.purchased_items_mobile.Count; i += 1)
        {
            Item _item = Info.GetItemInfo(DataKeeper.ShopItems.Find(x => x.id == DataKeeper.BackendInfo.purchased_items_mobile[i].shop_id).name_id);
            if (_item != null)
            {
                if (_item.Type == ItemType.Consumables)
                {                    
                    PurchasedItemsMobile item = GetPurchasedItemsMobileByItem(_item);
                    if (item != null && item.count > 0)
                    {                        
                        _items.Add(_item);
                    }
                }                
                else
                {                    
                    if (_item.Type == ItemType.Clothing && _item.Prefab == "car")
                        continue;
                    _items.Add(_item);
                }
            }
        }
        
        return _items;
    }


    public ShopItem GetShopItemByItem(Item item)
    {
        return DataKeeper.ShopItems.Find(x => x.name_id == item.Id);
    }


    public PurchasedItemsMobile GetPurchasedItemsMobileByItem(Item item)
    {
        return DataKeeper.BackendInfo.purchased_items_mobile.Find(x => x.shop_id == GetShopItemByItem(item).id);
    }


    public Item GetItemByShopItemId(int shopItemId)
    {
        return Info.GetItemInfo(DataKeeper.ShopItems.Find(x => x.id == shopItemId).name_id);        
    }

    public static void ClearScrollPanel(Transform panel)
    {
        // Remove all the previous children
        var children = new List<GameObject>();
        // Children are collected first and destroyed afterwards; Destroy takes effect at the end
        // of the frame, so the panel still lists them until then.
        foreach (Transform child in panel)
            children.Add(child.gameObject);

        // Clear duplicate icons
        children.ForEach(child => Destroy(child));
    }


    public static void UnSelectAllItems(List<tk2dSlicedSprite> array)
    {
        for (int i = 0; i < array.Count; i++)
        {
            // Destroyed sprites compare equal to null in Unity and are skipped with real nulls.
            if (array[i] != null)
            {                
                array[i].gameObject.SetActive(false);
            }
        }
    }

    public static int GetAmmoCountForGun(string gunId)
    {
        int ammoCount = 21;
        // Checks run in order: mapleBow and pineBow match first and get 14, other ids containing
        // "Bow" get 21, and "crossbow" has a lowercase b, so it reaches its own check for 12;
        // unknown ids keep 21.
        if (gunId == "colt") ammoCount = 21;
        else if (gunId == "glock") ammoCount = 38;
        else if (gunId == "mapleBow") ammoCount = 14;
        else if (gunId == "pineBow") ammoCount = 14;
        else if (gunId == "ak47") ammoCount = 60;
        else if (gunId == "acr") ammoCount = 60;
        else if (gunId == "barretM82") ammoCount = 20;
        else if (gunId.Contains("Bow")) ammoCount = 21;
        else if (gunId == "crossbow") ammoCount = 12;
        else if (gunId == "dragunovSniperRifle") ammoCount = 21;
        else if (gunId == "m1garand") ammoCount = 4;
        else if (gunId == "m4a1") ammoCount = 60;
        else if (gunId == "m16") ammoCount = 60;
        else if (gunId == "m249") ammoCount = 200;
        else if (gunId == "magnum357") ammoCount = 18;
        else if (gunId == "mosinRifle") ammoCount = 15;
        else if (gunId == "mossberg500") ammoCount = 16;
        else if (gunId == "rpk") ammoCount = 150;

        return ammoCount;
    }

    public int GetMobilePackIdByStringName(string name)
    {
        // Returns the id of the first pack whose name_id matches, or -1 when none does.
        int res = -1;
        for (int i = 0; i < DataKeeper.SurvPacksItems.Count; i++)
        {
            if (DataKeeper.SurvPacksItems[i].name_id == name)
            {
                res = DataKeeper.SurvPacksItems[i].id;
                break;
            }
        }
        return res;
    }

    static System.Action<GameObject> OnItemClick;
}
