/*
 * Shows the premium marker only while the loaded profile's has_premium is set, so UpdateStatus
 * needs DataKeeper.BackendInfo to be loaded.
 */
using UnityEngine;

public class PremiumTimeView : MonoBehaviour
{
    public static PremiumTimeView I;

    [SerializeField] GameObject _premiumStatus;

    void Awake()
    {
        I = this;
    }

    public void UpdateStatus()
    {
        _premiumStatus.SetActive(DataKeeper.BackendInfo.user.has_premium);
    }
}
