/*
 * Sends the game's backend requests as signed form posts and applies the replies to shared game
 * state. Each public method builds a WWWForm and a list of values to sign, then starts
 * WaitingForResponse. That coroutine waits until no other request is in flight, adds a random
 * number and an MD5 signature, posts to the base URL plus an endpoint name, retries on transport
 * errors, and passes the reply text to a matching private handler. Handlers turn the reply into a
 * bool or string for the caller's optional callback. Several handlers also request the profile
 * again, which rewrites DataKeeper.BackendInfo and refreshes whichever UI singletons exist.
 */
using System;
using System.Collections;
using System.Linq;
using System.Text;
using CodeStage.AntiCheat.ObscuredTypes;
using JsonFx.Json;
using UnityEngine;

public class PHPNetwork : MonoBehaviour
{
	/// <summary>
	/// Set only by the first instance to run Awake; later instances leave it unchanged.
	/// </summary>
	public static PHPNetwork I;
	
	/// <summary>
	/// Rebuilt by UpdateTaggedName and compared with the current chat name in OnGetProfile to
	/// decide whether chat must reconnect.
	/// </summary>
	public string name_for_chat = "#";
	/// <summary>
	/// Appended last to every signature string; it is read when each request is signed, so it must
	/// be assigned before requests reach that point.
	/// </summary>
	public string hashKey = string.Empty;
	/// <summary>
	/// Sent as the "sn" field of profile requests; Awake replaces this initial value through
	/// SetupSN.
	/// </summary>
	private string SN = "vk";
	
	/// <summary>
	/// A handler receives the raw reply text, which is null after all retries fail, plus the
	/// caller's callback, so each endpoint decides what counts as success.
	/// </summary>
	delegate void RequestCallback<T>(string response, Action<T> callback);
	
	/// <summary>
	/// True while one request is being sent or retried; WaitingForResponse polls it so requests
	/// from this component never overlap.
	/// </summary>
	private bool _isProcessingRequest;
	/// <summary>
	/// Counts successfully parsed profile replies; the chat reconnect in OnGetProfile is skipped
	/// while it is still zero, so the first load never triggers a reconnect.
	/// </summary>
	private byte getProfileCount;
	//===INITIALIZATION =============

	private static string db_url = "https://static2.backend.example/unturned2/";

	/// <summary>
	/// The URL lives in a static field, so it is shared by all instances.
	/// </summary>
	public static string GetDbUrl()
	{
		return db_url;
	}

	/// <summary>
	/// Changes the static URL for every later request, including ones already waiting, because
	/// WaitingForResponse reads the URL only after its wait loop ends.
	/// </summary>
	public void SetDbUrl(string str)
	{
		db_url = str;
	}

	//==============================

	public void UpdateTaggedName()
	{
		// Starts again from the plain name each time, so repeated calls never stack the VIP
		// suffix; dummy users never get it.
		name_for_chat = JsSpeeker.vk_name;
		if (!DataKeeper.IsUserDummy && DataKeeper.BackendInfo.user.has_vip)
		{
			name_for_chat += "^CFFC300FF VIP";
		}
	}

	private void Awake()
	{
		// Only the first instance claims the singleton, picks the reskin URL and sets SN.
		if(I == null)
		{
			I = this;
			if(JsSpeeker.I.ReskinType == ReskinGameType.Wasteland)
			{
				db_url = "https://static2.backend.example/unturned2reskin/";
			}
			SetupSN();
		}
	}

	public string GetSn()
	{
		return SN;
	}

	private void SetupSN()
	{	
		SN =  "an";
	}

	public void Login()
	{
		// Login is just a profile fetch for the current viewer; OnGetProfile does the real setup.
		GetProfile(JsSpeeker.viewer_id);
	}

	//==============================

	#region TOOLS

	static int _currentMission;

	#endregion	

	#region SECURITY


	/// <summary>
	/// Joins each value with a trailing dash, then the random number and key, and hashes the
	/// result. For example, {"7","3"} with rnd 123 and key K hashes "7-3-123-K". Order matters, so
	/// the array order must stay the same.
	/// </summary>
	string ArrayToMD5(string[] array, int rnd, string key)
	{
		StringBuilder sb = new StringBuilder();
		foreach (var elem in array)
		{
			sb.Append(elem);
			sb.Append("-");
		}

		sb.AppendFormat("{0}-{1}", rnd, key);
		return Md5.Md5Sum(sb.ToString());
	}
	#endregion

	#region PUBLIC API

	public void ConsumePurchasedItem(int uid, int shop_id, int isMobile = 0, Action<bool> callback = null)
	{
		var form = new WWWForm();
		form.AddField("uid", uid);
		form.AddField("shop_id", shop_id);
		form.AddField("is_mobile", isMobile);

		// is_mobile is sent but not signed; only uid and shop_id go into the hash.
		string[] hashValues = new string[] {uid.ToString(), shop_id.ToString()};
		StartCoroutine(WaitingForResponse("consume_purchased_item.php", form, OnConsumePurchasedItem, hashValues, callback, -1, true));
	}

	void OnConsumePurchasedItem(string response, Action<bool> callback)
	{
		if (callback != null)
		{
			callback(response == "ok");
		}
	}
	
	public void GetMapState(int uid, string room_id, Action<string> callback = null)
	{
		var form = new WWWForm();
		// The suffix is added before both the form field and the hash, so the signed value matches
		// the sent one: "r1" becomes "r1mobile".
		room_id += "mobile";
		form.AddField("uid", uid);
		form.AddField("room_id", room_id);
		
		string[] hashValues = new string[] {uid.ToString(), room_id};
		StartCoroutine(WaitingForResponse("get_map_state.php", form, OnGetMapState, hashValues, callback));
	}

	void OnGetMapState(string response, Action<string> callback)
	{
		if (callback != null)
		{
			callback(response);
		}
	}

	public void SetMapState(int uid, string room_id, string data, Action<bool> callback = null)
	{
		var form = new WWWForm();
		room_id += "mobile";
		form.AddField("uid", uid);
		form.AddField("room_id", room_id);
		form.AddField("data", data);
		string[] hashValues = new string[] {uid.ToString(), room_id};
		StartCoroutine(WaitingForResponse("set_map_state.php", form, OnSetMapState, hashValues, callback));
	}

	void OnSetMapState(string response, Action<bool> callback)
	{
		if (callback != null)
		{
			callback(response == "ok");
		}
	}
	
	public void GetUserRooms(int uid, Action<bool> callback = null)
	{
		var form = new WWWForm();
		form.AddField("uid", uid);
		string[] hashValues = new string[] {uid.ToString()};
		StartCoroutine(WaitingForResponse("get_user_rooms.php", form, OnGetUserRooms, hashValues, callback));
	}

	void OnGetUserRooms(string response, Action<bool> callback)
	{
		if (callback != null)
		{
			// Any non-empty reply counts as success; the reply text itself is discarded.
			callback(!String.IsNullOrEmpty(response));
		}
	}
	
	public void ChangeProfile(string new_user_id, int uid, Action<bool> callback = null)
	{
		Debug.Log("ChangeProfile  " + uid + "----" + new_user_id);
				
		var form = new WWWForm();
		form.AddField("user_id", JsSpeeker.viewer_id);
		form.AddField("sn", SN);
		form.AddField("new_user_id", new_user_id);
		// uid is sent only when positive, but the hash still includes uid's text, such as "0", in
		// every case.
		if (uid > 0)
		{
			form.AddField("uid", uid);
		}

		string[] hashValues = new string[] {JsSpeeker.viewer_id, uid.ToString()};
		StartCoroutine(WaitingForResponse("change_profile.php", form, OnChangeProfile, hashValues, callback));
	}

	void OnChangeProfile(string response, Action<bool> callback)
	{
		// On "ok" this resets the name and nick and grants 30 coins. The caller's callback runs
		// right after PurchaseCoins is started, not after it finishes.
		if (response == "ok")
		{
			JsSpeeker.I._vk_name(SA_Singleton<SPFacebook>.instance.userInfo.Id);
			JsSpeeker.I._vk_nick(null);
			PurchaseCoins(DataKeeper.BackendInfo.user.uid.ToString(), 30);
        }
		if (callback != null)
		{
			callback(response == "ok");
		}
	}
	
	public void GetProfile(string user_id, int uid = 0, Action<bool> callback = null)
	{
		var form = new WWWForm();

		form.AddField("user_id", user_id);
		form.AddField("sn", SN);

		// The name field is sent only when a name is already known.
		if (!String.IsNullOrEmpty(JsSpeeker.vk_name))
		{
			Debug.Log("GetProfile: " + user_id + " --- " + JsSpeeker.vk_name + "---" + SN);
			form.AddField("name", JsSpeeker.vk_name);
		}
		if (uid > 0)
		{
			form.AddField("uid", uid);
		}

		string[] hashValues = new string[] {user_id, uid.ToString()};
		StartCoroutine(WaitingForResponse("get_profile.php", form, OnGetProfile, hashValues, callback));
	}

	void OnGetProfile(string response, Action<bool> callback)
	{
		// A non-empty reply is parsed as BackendInfo and replaces the cached profile. Each listed
		// UI singleton is refreshed only if it currently exists.
		if (!String.IsNullOrEmpty(response))
		{
			var info = JsonReader.Deserialize<BackendInfo>(response);
			if (info != null)
			{
				DataKeeper.BackendInfo = info;
				JsSpeeker.I.SetupNickName(DataKeeper.BackendInfo.user.name, DataKeeper.BackendInfo.user.user_id);
				PurchaseGoldManager.I.SetupCoins(DataKeeper.BackendInfo.user.coins);
				
				if (MenuShopManager.I != null)
					MenuShopManager.I.UpdateItemInfo(MenuShopManager.I._currentItem);

				if (SubscriptionStatusViewInfo.I != null)
					SubscriptionStatusViewInfo.I.UpdateStatus();
				
				if(PremiumTimeView.I != null)
					PremiumTimeView.I.UpdateStatus();

				// The shop list is fetched only once, when the cached list is still empty.
				if (DataKeeper.ShopItems.Count == 0)
					GetShopItems(DataKeeper.BackendInfo.user.uid.ToString(), 0);

				if (ShopViewController.I != null)
					ShopViewController.I.UpdateCurrentView();

				UpdateTaggedName();
				
                // info is the same object now held in DataKeeper.BackendInfo, so VIP users are
                // marked premium in the cache too.
                if (info.user.has_vip)
                    info.user.has_premium = true;
				
                if (info.user.has_premium)
                    RoomsService.Instance.SetMyPrivateRooms();

				if (GameUIController.I != null)
				{
					GameUIController.I._respawnMenu.UpdateUiOnBuy();
				}

				if (MainMenuController.I != null)
				{
					MainMenuController.I.CheckSpecialOffer();
				}
				

				if (VipCarMenuController.I != null)
				{
					VipCarMenuController.I.CheckIfCarPurchased();
				}
				// ExternalCall invokes the named function in the hosting web page.
				if (info.user.profit <= 0 && JsSpeeker.I.IsFacebook())
				{
					Application.ExternalCall("ShowBaner");
				}
				
				if (PurchaseGoldManager.I != null)
				{
					PurchaseGoldManager.I.EnableGoldPanel();
				}

				if (MainMenuController.I != null && Controller.I != null)
				{
					MainMenuController.I.ToggleMainMenu(true);
					Controller.I.ShowLoginWindow(false);
                }

				if (MainMenuController.I != null)
				{
					MainMenuController.I.EnableMenu();
				}

				// Reconnects only when the tagged name differs from the chat name and this is not
				// the first profile load. The flag check means nick_change must be 0, and a chat
				// instance must exist.
				if (name_for_chat != PhotonChatUI.ChatUI.chatName && getProfileCount > 0 &&
				    DataKeeper.BackendInfo.user.nick_change == 0 && PhotonChatUI.ChatUI.Instance != null)
				{
					PhotonChatUI.ChatUI.Instance.RecconnectWithNewName(name_for_chat);
				}

				getProfileCount++;
			}
		}

		// Success means only that the reply was non-empty, even if parsing produced null.
		if (callback != null)
		{
			callback(!String.IsNullOrEmpty(response));
		}
	}
	
	public void GetShopItems(string user_id, int uid = 0, Action<bool> callback = null)
	{
		var form = new WWWForm();
		if (uid > 0)
		{
			form.AddField("uid", uid);
		}
		form.AddField("user_id", user_id);

		string[] hashValues = new string[] {user_id, uid.ToString()};
		StartCoroutine(
			WaitingForResponse("get_shopitems.php", form, OnGetShopItems, hashValues, callback));
	}

	void OnGetShopItems(string response, Action<bool> callback)
	{
		if (!String.IsNullOrEmpty(response))
		{
			var info = JsonReader.Deserialize<ShopItem[]>(response);
			DataKeeper.ShopItems = info.ToList();
			// Each item is appended to the per-type list that matches its type string. Items with
			// any other type stay only in ShopItems.
			for (int k = 0; k < DataKeeper.ShopItems.Count; k++)
			{
				switch (DataKeeper.ShopItems[k].type)
				{
					case "cloth":
						DataKeeper.ClothsListShopItems.Add(DataKeeper.ShopItems[k]);
						break;
					case "weapon":
						DataKeeper.WeaponsListShopItems.Add(DataKeeper.ShopItems[k]);
						break;
					case "armor":
						DataKeeper.ArmorsListShopItems.Add(DataKeeper.ShopItems[k]);
						break;
					case "car":
						DataKeeper.CarsListShopItems.Add(DataKeeper.ShopItems[k]);
						break;
					case "med":
						DataKeeper.MedListShopItems.Add(DataKeeper.ShopItems[k]);
						break;
					case "prem":
						DataKeeper.PremListShopItems.Add(DataKeeper.ShopItems[k]);
						break;
					case "coins":
						DataKeeper.CoinsPackInfo.Add(DataKeeper.ShopItems[k]);
						break;
					case "offer":
						DataKeeper.OffersItems.Add(DataKeeper.ShopItems[k]);
						break;
					case "surpack":
						DataKeeper.SurvPacksItems.Add(DataKeeper.ShopItems[k]);
						break;
				}
			}
			// If any one of these shop ids has been purchased, the user is marked as a donater.
			if (ItemManager.I.IsItemPurchased(154) || ItemManager.I.IsItemPurchased(155) || ItemManager.I.IsItemPurchased(156) || ItemManager.I.IsItemPurchased(157) ||
			    ItemManager.I.IsItemPurchased(158) || ItemManager.I.IsItemPurchased(159) || ItemManager.I.IsItemPurchased(139) || ItemManager.I.IsItemPurchased(140) ||
			    ItemManager.I.IsItemPurchased(141) || ItemManager.I.IsItemPurchased(142) || ItemManager.I.IsItemPurchased(143) || ItemManager.I.IsItemPurchased(164) ||
			    ItemManager.I.IsItemPurchased(165) || ItemManager.I.IsItemPurchased(166) || ItemManager.I.IsItemPurchased(167) || ItemManager.I.IsItemPurchased(168) ||
			    ItemManager.I.IsItemPurchased(169) || ItemManager.I.IsItemPurchased(170) || ItemManager.I.IsItemPurchased(171) || ItemManager.I.IsItemPurchased(172))
			{
				JsSpeeker.SetupDonater();
			}
		}
	}
	
	public void FinishTutorial(string uid, int tutor_end, Action<bool> callback = null)
	{
		var form = new WWWForm();
		form.AddField("uid", uid);
		form.AddField("tutor_end", tutor_end);
		
		string[] hashValues = new string[] {uid, tutor_end.ToString()};
		StartCoroutine(WaitingForResponse("set_tutor.php", form, OnFinishTutorial, hashValues, callback));
	}

	void OnFinishTutorial(string response, Action<bool> callback)
	{
		// A reply counts as failure if it is empty or contains the negative-coins error text. On
		// success the profile is requested again to pick up the change.
		bool success = !String.IsNullOrEmpty(response) && !response.Contains("error_negative_coins");
		if (success)
		{
			GetProfile(JsSpeeker.viewer_id);
			Debug.Log("OnFinishTutorial");
		}
		if (callback != null)
		{
			callback(success);
		}
	}

	public void PurchaseCoins(string uid, ObscuredInt delta, Action<bool> callback = null)
	{
		var form = new WWWForm();
		form.AddField("uid", uid);
		form.AddField("delta", delta);

		string[] hashValues = new string[] {uid, delta.ToString()};

		// The block window opened here is closed in OnPurchaseCoins, which always runs, even after
		// every retry fails.
		if (PurchaseGoldManager.I != null)
		{
			PurchaseGoldManager.I.ToggleBlockWindow(true);
		}

		StartCoroutine(WaitingForResponse("set_coins.php", form, OnPurchaseCoins, hashValues, callback));
	}

	void OnPurchaseCoins(string response, Action<bool> callback)
	{
		if (PurchaseGoldManager.I != null)
		{
			PurchaseGoldManager.I.ToggleBlockWindow(false);
		}
		// Same success rule as OnFinishTutorial; a refreshed profile carries the new coin total.
		bool success = !String.IsNullOrEmpty(response) && !response.Contains("error_negative_coins");
		if (success)
			GetProfile(JsSpeeker.viewer_id);
		if (callback != null)
		{
			callback(success);
		}
	}

	public void SetOfferItems(string uid, byte pack_id, Action<bool> callback = null)
	{
		var form = new WWWForm();
		form.AddField("uid", uid);
		form.AddField("pack_id", pack_id);

		string[] hashValues = new string[] {uid, pack_id.ToString()};
		if (MenuShopManager.I != null)
		{
			// The block window is not closed in OnSetOfferItems.
			MenuShopManager.I.PurchBlockWindow.SetActive(true);
		}

		StartCoroutine(WaitingForResponse("set_offer_items.php", form, OnSetOfferItems, hashValues, callback));
	}

	void OnSetOfferItems(string response, Action<bool> callback)
	{
		Debug.Log(response);
		// On any non-empty reply the profile is refreshed and the offer window is closed.
		if (!String.IsNullOrEmpty(response))
		{
			GetProfile(JsSpeeker.viewer_id);
			OfferManager.I.OnCloseBtnClick();
		}
		if (callback != null)
		{
			callback(!String.IsNullOrEmpty(response));
		}
	}

	public void PurchaseItem(string uid, int shop_id, string type = "", Action<bool> callback = null)
	{
		var form = new WWWForm();
		form.AddField("uid", uid);
		form.AddField("shop_id", shop_id);
		form.AddField("type", type);

		string[] hashValues = new string[] {uid, shop_id.ToString()};
		if (MenuShopManager.I != null)
		{
			MenuShopManager.I.PurchBlockWindow.SetActive(true);
		}
		StartCoroutine(WaitingForResponse("purchase_item_mobile.php", form, OnPurchaseItem, hashValues, callback));
	}

	void OnPurchaseItem(string response, Action<bool> callback)
	{
		if (MenuShopManager.I != null)
		{
			MenuShopManager.I.PurchBlockWindow.SetActive(false);
		}
		// Success is a non-empty reply without the "No money" text.
		bool success = !String.IsNullOrEmpty(response) && !response.Contains("No money");
		if (success)
		{
			GetProfile(JsSpeeker.viewer_id);

			// This reads the cached profile from before the refresh that was just started, because
			// that request has not returned yet. A tutor_end of 1 is advanced to 2.
			if (DataKeeper.BackendInfo.user.tutor_end == 1)
			{
				Debug.Log("Finish Tutor");
				FinishTutorial(DataKeeper.BackendInfo.user.uid.ToString(), 2);
				MenuShopManager.I.EnableInventoryTutrorBtn();
            }
            Debug.Log("PurchaseItem succes!");

            if (DataKeeper.GameType == GameType.SinglePlayer ||
				DataKeeper.GameType == GameType.Multiplayer)
			{
				if (NewRespawnOfferManager.I != null)
				{
					NewRespawnOfferManager.I.CloseWindow();
				}
            }
		}
		if (callback != null)
		{
			callback(success);
		}
	}


	public byte GetOfferStatus()
	{
		// Checks shop ids 102, 103 and 108 in order and stops at the first one not owned with a
		// positive count. Missing 102 gives 1, missing 103 gives 2, and missing 108 gives 3.
		// Owning all three gives 0; a null purchased_items gives 1.
		byte result = 1;
		if(DataKeeper.BackendInfo.purchased_items != null)
		{
			PurchasedItemsBackensInfo validItemBronze = DataKeeper.BackendInfo.purchased_items.Find(
				item => item.shop_id == 102 && item.count > 0);
			if ( validItemBronze != null)
			{
				result = 2;
				PurchasedItemsBackensInfo validItemSilver = DataKeeper.BackendInfo.purchased_items.Find(
					item => item.shop_id == 103 && item.count > 0);				
				if (validItemSilver != null)
				{
					result = 3;
					PurchasedItemsBackensInfo validItemStartadora = DataKeeper.BackendInfo.purchased_items.Find(
						item => item.shop_id == 108 && item.count > 0);				
					if (validItemStartadora != null)
					{
						result = 0;
					}
				}
            }
		}

		return result;
	}

	public bool IsCarBomz()
	{
		// Returns true only when none of shop ids 101 to 110 is owned with a positive count.
		// purchased_items must be non-null here.
		bool result = true;
		int[] carId = {101, 102, 103, 104, 105, 106, 107, 108, 109, 110};
		foreach (var t in carId)
		{
			var item = DataKeeper.BackendInfo.purchased_items.Find(i => i.shop_id == t && i.count > 0);
			if (item != null)
			{
				result = false;
			}
		}

		return result;
	}

	private void RemoveFromRegistryPack(int removePackId)
	{
		// Scans the registry by index and removes entries whose Id equals removePackId.
		for (int i = 0; i < SpecialPacksRegistry.SpecialPacks.Count; i++)
		{
			int id = SpecialPacksRegistry.SpecialPacks[i].Id;
			if (id == removePackId)
			{
				SpecialPacksRegistry.SpecialPacks.Remove(SpecialPacksRegistry.SpecialPacks[i]);
			}
		}
	}
	
	public void SetItems(int uid, string items, string items_dm, Action<bool> callback = null)
	{
		// Sends only the two item lists; all other profile fields are left out.
		SetProfile(uid, items, items_dm, null, null, 0, null, callback);
	}

	void SetProfile(int uid, string items = null, string items_dm = null, string last_room_id = null,
	                string skills = null, int time_played_plus = 0, string name = null, Action<bool> callback = null)
	{
		var form = new WWWForm();
		form.AddField("uid", uid);
		// Each optional field is added only when supplied. time_played_plus is added only when
		// positive, so 0 or a negative value sends nothing.
		if (items != null)
		{
			form.AddField("items", items);
		}

		if (items_dm != null)
		{
			form.AddField("items_dm", items_dm);
		}

		if (last_room_id != null)
		{
			form.AddField("last_room_id", last_room_id);
		}

		if (skills != null)
		{
			form.AddField("skills", skills);
		}

		if (time_played_plus > 0)
		{
			form.AddField("time_played_plus", time_played_plus);
		}

		if (name != null)
		{
			form.AddField("name", name);

		}

		// Only uid is signed; the optional fields are not part of the hash.
		string[] hashValues = new string[] {uid.ToString()};
		StartCoroutine(WaitingForResponse("set_profile.php", form, OnSetProfile, hashValues, callback));
	}

	void OnSetProfile(string response, Action<bool> callback)
	{
		if (callback != null)
		{
			callback(response == "ok");
		}
	}

	public void SetMission(string user_id, int current_mission_id, Action<bool> callback = null)
	{
		var form = new WWWForm();
		form.AddField("user_id", user_id);
		form.AddField("current_mission_id", current_mission_id);
		string[] hashValues = new string[] {user_id, current_mission_id.ToString()};
		StartCoroutine(WaitingForResponse("set_mission.php", form, OnSetMission, hashValues, callback));
    }

	void OnSetMission(string response, Action<bool> callback)
	{
		if (callback != null)
		{
			callback(response == "ok");
		}
    }
	
	public void SetLevel(string user_id, int current_level, Action<bool> callback = null)
	{
		var form = new WWWForm();
		form.AddField("user_id", user_id);
		form.AddField("current_level", current_level);
		string[] hashValues = new string[] {user_id, current_level.ToString()};
		StartCoroutine(WaitingForResponse("set_level.php", form, OnSetLevel, hashValues, callback));
	}

	void OnSetLevel(string response, Action<bool> callback)
	{
		if (callback != null)
		{
			callback(response == "ok");
		}
	}
	
	public void SendPush(string user_id, int msg_id, Action<bool> callback = null)
	{
		// An empty user id, or one containing "%", is rejected before any request is made, and the
		// callback is never called.
		if (string.IsNullOrEmpty(user_id) || user_id.Contains("%"))
		{
			Debug.LogError("can't set level: bad user id");
			return;
		}

		var form = new WWWForm();
		form.AddField("user_id", user_id);

		form.AddField("msg_id", msg_id);
		string[] hashValues = new string[] {user_id, msg_id.ToString()};
		StartCoroutine(WaitingForResponse("setnotification.php", form, OnSendPush, hashValues, callback));
	}

	void OnSendPush(string response, Action<bool> callback)
	{
		if (callback != null)
		{
			callback(response == "ok");
		}
	}
    #endregion


	#region REQUEST

	IEnumerator WaitingForResponse<T>(string request, WWWForm form, RequestCallback<T> requestCallback,
	                                  string[] hashValues, Action<T> callback = null, int retryCount = -1,
	                                  bool isCritical = true)
	{
		// One wait object is reused for every 0.05-second poll.
		var waiter = new WaitForSeconds(0.05f);
		// Coroutines run on Unity's main thread, and nothing yields between this check and setting
		// the flag, so two waiting requests cannot both pass.
		while (_isProcessingRequest)
		{
			yield return waiter;
		}

		_isProcessingRequest = true;


		// A negative retryCount means 3. With 3, failures leave 2, then 1, then 0, so there are
		// three attempts in all. A retryCount of 0 or 1 gives a single attempt.
		int retryRemain = retryCount >= 0 ? retryCount : 3;
		var url = GetDbUrl() + request;

		// Random.Range with ints excludes the maximum, so rnd is 0 to 65499. It is both sent and
		// mixed into the hash.
		var rnd = UnityEngine.Random.Range(0, 65500);
		form.AddField("rnd", rnd);
		var stringToHash = ArrayToMD5(hashValues, rnd, hashKey);
		form.AddField("hash", stringToHash);

		if (form == null)
		{
			Debug.LogError("form null");
		}


		while (true)
		{
			// A new WWW is created for each attempt and disposed when that attempt ends, including
			// when the loop continues.
			using (WWW www = form == null ? new WWW(url) : new WWW(url, form))
			{
				yield return www;

				if (string.IsNullOrEmpty(www.error))
				{
					string response = www.text;
					OnRequestCompleted<T>(url, response, requestCallback, callback, isCritical);
					break;
				}

				Debug.LogWarning("Failed: " + (url ?? "Url empty"));
				Debug.LogWarning(www.error);
				// These two checks only add clearer log messages; they do not change the retry
				// decision.
				if (www.error.Contains("SecurityException: No valid crossdomain policy"))
				{
					Debug.LogError(GetType() + ": db server unaccessible (crossdomain issue). " + DateTime.Now);
				}
				if (www.error.Contains("404 Not Found"))
				{
					Debug.LogError(GetType() + ": db server unaccessible (404). " + DateTime.Now);
				}

				if (--retryRemain > 0)
					continue;

				// After the last failure the handler gets null, which every handler treats as
				// failure.
				OnRequestCompleted<T>(url, null, requestCallback, callback, isCritical);
				break;
			}
		}
	}

	void OnRequestCompleted<T>(string url, string response, RequestCallback<T> requestCallback, Action<T> callback,
	                           bool isCriticalRequest)
	{
		// The flag is cleared before the handler runs, because handlers often start new requests.
		// Clearing it afterwards would release the flag held by the new request.
		_isProcessingRequest = false;
		if (requestCallback != null)
		{
			requestCallback(response, callback);
		}
	}

	#endregion
}
