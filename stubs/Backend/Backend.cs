// Stand-in for the game's PHP backend: an HTTP server on a loopback address that keeps its users,
// purchases and map states in memory and answers each page that PHPNetwork calls, in the form that
// PHPNetwork reads. It checks no hash. Start: dotnet run --project stubs/Backend -- http://127.0.0.1:8080/
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Web;

public class Backend
{
    public class User
    {
        public int uid, coins = 100, nick_change, tutor_end, profit, time_played, mission, level;
        public string user_id, name, items, items_dm, last_room_id, skills;
        public bool has_vip, has_premium;
    }

    public class Purchase { public int shop_id, count; }

    public class Profile
    {
        public User user;
        public List<Purchase> purchased_items_mobile = new List<Purchase>(), purchased_items = new List<Purchase>();
    }

    public class ShopItem { public int id, price; public string name_id, type; }

    static readonly JsonSerializerOptions json = new JsonSerializerOptions { IncludeFields = true };
    readonly HttpListener listener = new HttpListener();
    readonly List<ShopItem> shop = JsonSerializer.Deserialize<List<ShopItem>>(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "shopitems.json")), json);
    public readonly List<Profile> Profiles = new List<Profile>();
    public readonly Dictionary<string, Profile> ByUserId = new Dictionary<string, Profile>();
    public readonly Dictionary<string, string> MapStates = new Dictionary<string, string>();
    public readonly List<string> Pushes = new List<string>();
    public string Url { get; private set; }

    public static void Main(string[] args)
    {
        new Backend().Start(args[0]);
        Console.WriteLine("Backend listening on " + args[0]);
        Thread.Sleep(Timeout.Infinite);
    }

    /// <summary>Starts on a free loopback port, for tests.</summary>
    public static Backend StartOnFreePort()
    {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        var port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        var backend = new Backend();
        backend.Start("http://127.0.0.1:" + port + "/");
        return backend;
    }

    public void Start(string url)
    {
        Url = url;
        listener.Prefixes.Add(url);
        listener.Start();
        new Thread(() => { while (true) Handle(listener.GetContext()); }) { IsBackground = true }.Start();
    }

    void Handle(HttpListenerContext context)
    {
        var form = HttpUtility.ParseQueryString(new StreamReader(context.Request.InputStream).ReadToEnd());
        string answer;
        try
        {
            lock (this)
                answer = Answer(Path.GetFileName(context.Request.Url.AbsolutePath), form);
            context.Response.StatusCode = answer == null ? 404 : 200;
        }
        catch (Exception e)
        {
            answer = e.Message;
            context.Response.StatusCode = 500;
        }
        var body = Encoding.UTF8.GetBytes(answer ?? "Not Found");
        context.Response.OutputStream.Write(body);
        context.Response.Close();
    }

    Profile ByUid(NameValueCollection form) => Profiles[int.Parse(form["uid"]) - 1];

    static void Add(List<Purchase> purchases, int shopId)
    {
        var purchase = purchases.Find(p => p.shop_id == shopId);
        if (purchase == null)
            purchases.Add(new Purchase { shop_id = shopId, count = 1 });
        else
            purchase.count++;
    }

    string Answer(string page, NameValueCollection form)
    {
        Profile profile;
        switch (page)
        {
            case "get_profile.php":
                if (!ByUserId.TryGetValue(form["user_id"], out profile))
                {
                    profile = new Profile { user = new User { uid = Profiles.Count + 1, user_id = form["user_id"] } };
                    profile.user.name = "Player" + profile.user.uid;
                    Profiles.Add(profile);
                    ByUserId[form["user_id"]] = profile;
                }
                profile.user.name = form["name"] ?? profile.user.name;
                return JsonSerializer.Serialize(profile, json);
            case "get_shopitems.php":
                return JsonSerializer.Serialize(shop, json);
            case "purchase_item_mobile.php":
                profile = ByUid(form);
                var item = shop.Find(s => s.id == int.Parse(form["shop_id"]));
                if (profile.user.coins < item.price)
                    return "No money";
                profile.user.coins -= item.price;
                Add(profile.purchased_items_mobile, item.id);
                return "ok";
            case "set_coins.php":
                profile = ByUid(form);
                var coins = profile.user.coins + int.Parse(form["delta"]);
                if (coins < 0)
                    return "error_negative_coins";
                profile.user.coins = coins;
                return "ok";
            case "change_profile.php":
                ByUserId[form["new_user_id"]] = form["uid"] != null ? ByUid(form) : ByUserId[form["user_id"]];
                return "ok";
            case "set_tutor.php":
                ByUid(form).user.tutor_end = int.Parse(form["tutor_end"]);
                return "ok";
            case "set_offer_items.php":
                Add(ByUid(form).purchased_items, int.Parse(form["pack_id"]));
                return "ok";
            case "consume_purchased_item.php":
                profile = ByUid(form);
                var purchase = (form["is_mobile"] == "1" ? profile.purchased_items_mobile : profile.purchased_items)
                    .Find(p => p.shop_id == int.Parse(form["shop_id"]) && p.count > 0);
                if (purchase == null)
                    return "error_no_item";
                purchase.count--;
                return "ok";
            case "get_map_state.php":
                return MapStates.GetValueOrDefault(form["uid"] + "/" + form["room_id"], "");
            case "set_map_state.php":
                MapStates[form["uid"] + "/" + form["room_id"]] = form["data"];
                return "ok";
            case "get_user_rooms.php":
                return JsonSerializer.Serialize(MapStates.Keys.Where(k => k.StartsWith(form["uid"] + "/")).Select(k => k.Split('/')[1]));
            case "set_profile.php":
                profile = ByUid(form);
                foreach (var field in typeof(User).GetFields().Where(f => f.FieldType == typeof(string) && form[f.Name] != null))
                    field.SetValue(profile.user, form[field.Name]);
                profile.user.time_played += int.Parse(form["time_played_plus"] ?? "0");
                return "ok";
            case "setnotification.php":
                Pushes.Add(form["user_id"] + ":" + form["msg_id"]);
                return "ok";
            case "set_mission.php":
                ByUserId[form["user_id"]].user.mission = int.Parse(form["current_mission_id"]);
                return "ok";
            case "set_level.php":
                ByUserId[form["user_id"]].user.level = int.Parse(form["current_level"]);
                return "ok";
        }
        return null;
    }
}
