/*
 * Settings panel that, each time it opens, shows or hides its parts from stored and backend state:
 * a microphone warning, the nickname change controls, the Facebook button and, for two fixed user
 * ids, debug buttons. It also requests microphone permission behind a blocker and submits a new
 * nickname; closing returns to the main menu.
 */
using UnityEngine;
using System.Collections;
using Prime31;
using SA.Android.Vibration;
using SA.Platform;

public class MenuSettings : MonoBehaviour
{
    [SerializeField] GameObject _mainMenu;
    [SerializeField] GameObject _block;
    [SerializeField] GameObject _disabledMicrophone;
    [SerializeField] GameObject _changeNickObjects;
    [SerializeField] GameObject _fbBtn;
    [SerializeField] GameObject _debugLogOutBtn;
    [SerializeField] GameObject _testApplovinBtn;

    [SerializeField] tk2dUITextInput _nickTextInput;

    public void OnCloseBtnClick()
    {
        gameObject.SetActive(false);
        _mainMenu.SetActive(true);
    }

    void Awake()
    {
        // Awake runs before the first OnEnable, so a stored "micro1" flag read there overrides
        // this permission check.
        _disabledMicrophone.SetActive(!Application.HasUserAuthorization(UserAuthorization.Microphone));
    }

    void OnEnable()
    {
        if (PlayerPrefs.HasKey("micro1"))
       {
                if (PlayerPrefs.GetString("micro1") == "1")
                {
                    _disabledMicrophone.SetActive(false);
                }
                else
                {
                    _disabledMicrophone.SetActive(true);
                }
       }
       // A nonzero nick_change from the backend hides the controls; otherwise the local
       // nickChanged flag, set by ChangeNickName, hides them.
       if (DataKeeper.BackendInfo.user.nick_change != 0)
       {
           _changeNickObjects.SetActive(false);
       }
       else
       {
           if (DataKeeper.nickChanged)
           {                
               _changeNickObjects.SetActive(false);
           }
           else
           {
               _changeNickObjects.SetActive(true);
           }
       }

       if (SA_Singleton<SPFacebook>.instance.IsLoggedIn)
       {
           _fbBtn.SetActive(false);
       }
       else
       {
           _fbBtn.SetActive(true);
       }

       // This only turns the debug buttons on; nothing here hides them again.
       if (DataKeeper.BackendInfo.user.user_id == "100000000000001" || DataKeeper.BackendInfo.user.user_id == "100000000000002")
       {
           _debugLogOutBtn.SetActive(true);
           _testApplovinBtn.SetActive(true);
       }
    }

    void OnClickMicrophone()
    {
        StartCoroutine("RequestUserAuthorization");
    }

    IEnumerator RequestUserAuthorization()
    {
        // The blocker covers the menu while the platform permission request is pending.
        _block.SetActive(true);
        yield return Application.RequestUserAuthorization(UserAuthorization.Microphone);
        _disabledMicrophone.SetActive(!Application.HasUserAuthorization(UserAuthorization.Microphone));
        _block.SetActive(false);
        // The stored "micro1" flag keeps the permission result that the warning above shows.
        PlayerPrefs.SetString("micro1", Application.HasUserAuthorization(UserAuthorization.Microphone) ? "1" : "0");
    }

    public void ChangeNickName()
    {
        // A nickname needs at least 3 characters and at most maxCharacterLength, so "ab" is
        // rejected; nothing is sent when nick_change is nonzero.
        if (_nickTextInput.Text.Length > 2 && _nickTextInput.Text.Length <= _nickTextInput.maxCharacterLength)
        {
            if (DataKeeper.BackendInfo.user.nick_change == 0)
            {                      
			    JsSpeeker.I.SetupNickName(_nickTextInput.Text, JsSpeeker.viewer_id, true);    
                  DataKeeper.nickChanged = true;                  
                  _changeNickObjects.SetActive(false);
                  OnCloseBtnClick();
            }
            else
            {
                Debug.Log("Change nick limit was riched!");
            }
        }
        else
        {            
            Debug.Log("Nick is to short");
        }
    }

    public void OnFbBtnClick()
    {
        // Without a Controller instance the click does nothing; otherwise the panel closes before
        // the Facebook connection starts.
        if (Controller.I != null)
        {
            OnCloseBtnClick();
            Controller.I.ConnectFB();                       
        }
    }

    public void LogoutRateUs()
    {
        Controller.I.FBLogOut();        
    }
}
