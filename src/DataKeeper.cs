/*
 * Keeps game-wide state in static fields that last between scenes: the backend profile, the game
 * mode, the shop items sorted into category lists, a list of special packs and an MD5 helper.
 * Every list starts empty rather than null, so code can loop over it before anything fills it.
 */
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;

public enum GameType
{
    SinglePlayer,
    Multiplayer
}

public enum SelectedItemType
{
    None,
    Purchased,
    Inventory,
    Equipment
}

public enum ReskinGameType
{
    None,
    Wasteland
}

/// <summary>
/// What the game keeps between scenes. Until get_profile.php answers, BackendInfo holds a dummy
/// user (uid 0).
/// </summary>
public static class DataKeeper
{
    /// <summary>
    /// IsUserDummy reads BackendInfo.user.uid with no null check, so a replacement BackendInfo must
    /// always carry a user.
    /// </summary>
    public static BackendInfo BackendInfo = new BackendInfo { user = new BackendUser() };
    public static bool IsUserDummy { get { return BackendInfo.user.uid == 0; } }
    public static bool nickChanged;
    public static GameType GameType;

    /// <summary>
    /// These are public mutable fields, so any code may fill, clear or swap them.
    /// </summary>
    public static List<ShopItem> ShopItems = new List<ShopItem>();
    public static List<ShopItem> ClothsListShopItems = new List<ShopItem>();
    public static List<ShopItem> WeaponsListShopItems = new List<ShopItem>();
    public static List<ShopItem> ArmorsListShopItems = new List<ShopItem>();
    public static List<ShopItem> CarsListShopItems = new List<ShopItem>();
    public static List<ShopItem> MedListShopItems = new List<ShopItem>();
    public static List<ShopItem> PremListShopItems = new List<ShopItem>();
    public static List<ShopItem> CoinsPackInfo = new List<ShopItem>();
    public static List<ShopItem> OffersItems = new List<ShopItem>();
    public static List<ShopItem> SurvPacksItems = new List<ShopItem>();
}

public static class SpecialPacksRegistry
{
    public class SpecialPack
    {
        public int Id;
    }

    public static List<SpecialPack> SpecialPacks = new List<SpecialPack>();
}

public static class Md5
{
    public static string Md5Sum(string strToEncrypt)
    {
        // Hashes the UTF-8 bytes of the string and returns the 16-byte digest as 32 lowercase hex
        // characters.
        return System.Convert.ToHexStringLower(MD5.HashData(Encoding.UTF8.GetBytes(strToEncrypt)));
    }
}
