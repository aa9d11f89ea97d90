using UnityEngine;

/// <summary>
/// The bridge to the platform: viewer_id is the player's id that the platform gives.
/// </summary>
public class JsSpeeker : MonoBehaviour
{
    public static JsSpeeker I;

    public static string viewer_id;
    public static string vk_name;
    public static string vk_nick;
    public static bool IsDonater;

    public ReskinGameType ReskinType;

    void Awake()
    {
        I = this;
    }

    public void _vk_name(string name)
    {
        vk_name = name;
    }

    public void _vk_nick(string nick)
    {
        vk_nick = nick;
    }

    /// <summary>
    /// A changed name is sent with the profile request, which carries vk_name.
    /// </summary>
    public void SetupNickName(string name, string user_id, bool change = false)
    {
        vk_name = name;
        if (change)
        {
            PHPNetwork.I.GetProfile(viewer_id);
        }
    }

    public bool IsFacebook()
    {
        return PHPNetwork.I.GetSn() == "fb";
    }

    public static void SetupDonater()
    {
        IsDonater = true;
    }
}
