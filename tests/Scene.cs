using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Builds a test's scene as the engine would, against one backend stand-in for all tests.
/// </summary>
static class Scene
{
    public static readonly Backend Backend = Backend.StartOnFreePort();
    static int players;

    public static Backend.Profile Profile => Backend.ByUserId[JsSpeeker.viewer_id];

    public static T Add<T>(string name = null) where T : MonoBehaviour => new GameObject(name ?? typeof(T).Name).AddComponent<T>();

    /// <summary>
    /// Forgets the last test's scene, then starts JsSpeeker, PHPNetwork on the backend, ItemManager
    /// and PurchaseGoldManager ("gold") for a new player, and plays the frames.
    /// </summary>
    public static void New(string viewerId = null)
    {
        foreach (var type in typeof(ItemManager).Assembly.GetTypes())
            type.GetField("I", BindingFlags.Public | BindingFlags.Static)?.SetValue(null, null);
        PhotonChatUI.ChatUI.Instance = null;
        foreach (var list in typeof(DataKeeper).GetFields().Where(f => f.FieldType == typeof(List<ShopItem>)))
            list.SetValue(null, new List<ShopItem>());
        DataKeeper.BackendInfo = new BackendInfo { user = new BackendUser() };
        DataKeeper.nickChanged = JsSpeeker.IsDonater = false;
        JsSpeeker.vk_name = null;
        JsSpeeker.viewer_id = viewerId ?? "player" + ++players;
        Add<JsSpeeker>();
        Add<PHPNetwork>().SetDbUrl(Backend.Url);
        Add<ItemManager>();
        Add<PurchaseGoldManager>("gold");
        Frames.Play();
    }

    public static void Login()
    {
        PHPNetwork.I.Login();
        Frames.Play();
    }

    public static bool Shown(string name) => GameObject.Find(name).activeSelf;

    /// <summary>A serialized or private field, as the inspector shows it.</summary>
    public static FieldInfo Field(object target, string name) => target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic)
        ?? target.GetType().BaseType.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic);
}
