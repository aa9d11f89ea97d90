/*
 * Shows the VIP marker only while the loaded profile's has_vip is set, so UpdateStatus needs
 * DataKeeper.BackendInfo to be loaded.
 */
using UnityEngine;

public class SubscriptionStatusViewInfo : MonoBehaviour
{
    public static SubscriptionStatusViewInfo I;

    [SerializeField] GameObject _vipStatus;

    void Awake()
    {
        I = this;
    }

    public void UpdateStatus()
    {
        _vipStatus.SetActive(DataKeeper.BackendInfo.user.has_vip);
    }
}
