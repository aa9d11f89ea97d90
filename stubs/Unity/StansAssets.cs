// Stand-in for Stan's Assets: its singleton base, and the Facebook sign-in (SPFacebook), which signs
// this device's user in at once; the namespaces that the game imports from it and from Prime31.
using UnityEngine;

public class SA_Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    static T _instance;
    public static T instance => _instance ??= new GameObject(typeof(T).Name).AddComponent<T>();
}

public class SPFacebook : SA_Singleton<SPFacebook>
{
    public bool IsLoggedIn { get; private set; }
    public FacebookUserInfo userInfo { get; private set; }

    public void Login()
    {
        IsLoggedIn = true;
        userInfo ??= new FacebookUserInfo { Id = Random.Range(100000000, int.MaxValue).ToString() };
    }

    public void Logout() => IsLoggedIn = false;
}

public class FacebookUserInfo
{
    public string Id;
}

// A namespace reaches another assembly only through a type in it.
namespace SA.Android.Vibration { static class Marker { } }
namespace SA.Platform { static class Marker { } }
namespace Prime31 { static class Marker { } }
