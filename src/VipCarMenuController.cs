/*
 * Shows the car offer only while PHPNetwork.I.IsCarBomz() is true, checked afresh on each call.
 */
using UnityEngine;

public class VipCarMenuController : MonoBehaviour
{
    public static VipCarMenuController I;

    [SerializeField] GameObject _buyCarOffer;

    void Awake()
    {
        I = this;
    }

    public void CheckIfCarPurchased()
    {
        _buyCarOffer.SetActive(PHPNetwork.I.IsCarBomz());
    }
}
