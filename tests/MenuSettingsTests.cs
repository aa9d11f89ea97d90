/*
 * Checks the settings menu, which Open builds on a fresh scene with Controller, the chat UI and a
 * logged-in player. When enabled, the menu reads the Facebook login state, the micro1 player
 * preference and DataKeeper.nickChanged to pick what it shows, so the first test changes them and
 * reactivates the menu to see the result. Nick changes and Facebook linking go through the backend
 * and are checked on Scene.Profile after Frames.Play.
 */
using System.Reflection;
using UnityEngine;
using Xunit;

public class MenuSettingsTests
{
    /// <summary>
    /// The menu is added last, after Login, so it starts with the player's profile loaded.
    /// </summary>
    static MenuSettings Open(string viewerId = null)
    {
        Scene.New(viewerId);
        Scene.Add<Controller>();
        Scene.Add<PhotonChatUI.ChatUI>();
        Scene.Login();
        return Scene.Add<MenuSettings>("settings");
    }

    [Fact]
    public void OpensWithWhatTheProfileAllowsAndCloses()
    {
        SA_Singleton<SPFacebook>.instance.Logout();
        // micro1 set to 1 hides the disabled-microphone mark; set to 0 below, it shows the mark.
        PlayerPrefs.SetString("micro1", "1");
        // With this viewer id the two debug buttons checked below are expected to show.
        var menu = Open("100000000000001");
        Assert.True(Scene.Shown("settings/_changeNickObjects"));
        Assert.True(Scene.Shown("settings/_fbBtn"));
        Assert.False(Scene.Shown("settings/_disabledMicrophone"));
        Assert.True(Scene.Shown("settings/_debugLogOutBtn") && Scene.Shown("settings/_testApplovinBtn"));
        // Closing hides the settings and brings back the main menu.
        menu.OnCloseBtnClick();
        Assert.False(menu.gameObject.activeSelf);
        Assert.True(Scene.Shown("settings/_mainMenu"));

        SA_Singleton<SPFacebook>.instance.Login();
        PlayerPrefs.SetString("micro1", "0");
        DataKeeper.nickChanged = true;
        // Reactivating the menu makes it read the changed login, microphone and nick states again.
        menu.gameObject.SetActive(true);
        Assert.False(Scene.Shown("settings/_changeNickObjects"));
        Assert.False(Scene.Shown("settings/_fbBtn"));
        Assert.True(Scene.Shown("settings/_disabledMicrophone"));
    }

    [Fact]
    public void MicrophoneButtonStoresTheGrantedPermission()
    {
        PlayerPrefs.DeleteKey("micro1");
        var menu = Open();
        // The handler is private, so it is invoked by reflection; starting from a deleted micro1,
        // each of two clicks must store 1 and hide the mark.
        var click = typeof(MenuSettings).GetMethod("OnClickMicrophone", BindingFlags.Instance | BindingFlags.NonPublic);
        for (int i = 0; i < 2; i++)
        {
            click.Invoke(menu, null);
            Frames.Play();
            Assert.Equal("1", PlayerPrefs.GetString("micro1"));
            Assert.False(Scene.Shown("settings/_disabledMicrophone"));
        }
    }

    [Fact]
    public void ChangesTheNickOnce()
    {
        var menu = Open();
        var input = GameObject.Find("settings/_nickTextInput").GetComponent<tk2dUITextInput>();
        var name = Scene.Profile.user.name;
        // A two-letter nick is refused: the name stays the same and the menu stays open.
        input.Text = "ab";
        menu.ChangeNickName();
        Frames.Play();
        Assert.Equal(name, Scene.Profile.user.name);
        Assert.True(menu.gameObject.activeSelf);

        // A valid nick is saved on the backend, becomes the chat name and closes the menu.
        input.Text = "Hunter";
        menu.ChangeNickName();
        Frames.Play();
        Assert.Equal("Hunter", Scene.Profile.user.name);
        Assert.False(Scene.Shown("settings/_changeNickObjects"));
        Assert.False(menu.gameObject.activeSelf);
        Assert.Equal("Hunter", PhotonChatUI.ChatUI.chatName);

        // nick_change loaded by Login blocks a second change even with the local nickChanged flag
        // cleared.
        Scene.Profile.user.nick_change = 1;
        Scene.Login();
        DataKeeper.nickChanged = false;
        input.Text = "Other";
        menu.ChangeNickName();
        Frames.Play();
        Assert.Equal("Hunter", Scene.Profile.user.name);
    }

    [Fact]
    public void FacebookLinksTheProfileAndLogsOut()
    {
        var menu = Open();
        // Facebook login links this profile under the Facebook user id, takes coins from 100 to
        // 130 and closes the menu.
        menu.OnFbBtnClick();
        Frames.Play();
        var facebook = SA_Singleton<SPFacebook>.instance;
        Assert.True(facebook.IsLoggedIn);
        Assert.Same(Scene.Profile, Scene.Backend.ByUserId[facebook.userInfo.Id]);
        Assert.Equal(130, DataKeeper.BackendInfo.user.coins);
        Assert.False(menu.gameObject.activeSelf);

        // Logging out leaves Facebook and shows the Controller's login window.
        menu.LogoutRateUs();
        Assert.False(facebook.IsLoggedIn);
        Assert.True(Scene.Shown("Controller/_loginWindow"));
    }
}
