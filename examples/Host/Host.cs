// The start: does the engine's part for the menu scene. Arguments: the backend's address and the
// player's viewer id (the platform's part). Creates the scene's objects, logs in, then reads touches
// from standard input and plays the frames after each line:
//   <object> <method> [argument]   calls the method on the object's script (an Item by its id)
//   <object> on|off                shows or hides the object
//   <object> text <value>          types into the object's text input
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;

static class Host
{
    const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

    static void Main(string[] args)
    {
        JsSpeeker.viewer_id = args[1];
        Add<JsSpeeker>("js");
        Add<PHPNetwork>("network").SetDbUrl(args[0]);
        Add<ItemManager>("items");
        Add<PurchaseGoldManager>("gold");
        Add<MenuShopManager>("shop");
        Add<ShopViewController>("shopView");
        Add<MainMenuController>("main");
        Add<VipCarMenuController>("vipCar");
        Add<SubscriptionStatusViewInfo>("vip");
        Add<PremiumTimeView>("premium");
        Add<OfferManager>("offer");
        Add<Controller>("controller");
        Add<PhotonChatUI.ChatUI>("chat");
        Add<InventaryBackPackManager>("backpack");
        Add<InventoryEquipmentManager>("equipment");
        foreach (ClothingBodyPart part in Enum.GetValues(typeof(ClothingBodyPart)))
        {
            var slot = Add<InventoryEqupmentItemView>("slot" + part);
            typeof(InventoryEqupmentItemView).GetField("_equipmentType", Members).SetValue(slot, part);
        }
        Add<InventoryDMManager>("inventory", false);
        Add<MenuSettings>("settings", false);
        PHPNetwork.I.Login();
        Frames.Play();

        for (string line; (line = Console.ReadLine()) != null; Frames.Play())
        {
            var words = line.Split(' ', 3);
            try
            {
                var target = GameObject.Find(words[0]);
                if (words[1] == "on" || words[1] == "off")
                    target.SetActive(words[1] == "on");
                else if (words[1] == "text")
                    target.GetComponent<tk2dUITextInput>().Text = words[2];
                else
                {
                    var script = target.GetComponent<MonoBehaviour>();
                    var method = script.GetType().GetMethod(words[1], Members);
                    var values = method.GetParameters().Select((p, i) => i > 0 || words.Length < 3 ? p.DefaultValue
                        : p.ParameterType == typeof(Item) ? ItemManager.I.Info.GetItemInfo(words[2])
                        : Convert.ChangeType(words[2], p.ParameterType));
                    method.Invoke(script, values.ToArray());
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("Error: " + (e.InnerException ?? e).Message);
            }
        }
    }

    static T Add<T>(string name, bool active = true) where T : MonoBehaviour
    {
        var go = new GameObject(name);
        go.SetActive(active);
        return go.AddComponent<T>();
    }
}
