using UnityEngine;

public class Controller : MonoBehaviour
{
    public static Controller I;

    [SerializeField] GameObject _loginWindow;

    void Awake()
    {
        I = this;
    }

    /// <summary>
    /// Signs in with Facebook and links the profile to the Facebook user.
    /// </summary>
    public void ConnectFB()
    {
        SA_Singleton<SPFacebook>.instance.Login();
        PHPNetwork.I.ChangeProfile(SA_Singleton<SPFacebook>.instance.userInfo.Id, DataKeeper.BackendInfo.user.uid);
    }

    public void FBLogOut()
    {
        SA_Singleton<SPFacebook>.instance.Logout();
        ShowLoginWindow(true);
    }

    public void ShowLoginWindow(bool flag)
    {
        _loginWindow.SetActive(flag);
    }
}
