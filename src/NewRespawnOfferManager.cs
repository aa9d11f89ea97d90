using UnityEngine;

/// <summary>
/// The offer window of the respawn menu.
/// </summary>
public class NewRespawnOfferManager : MonoBehaviour
{
    public static NewRespawnOfferManager I;

    [SerializeField] tk2dTextMesh _coinsLabel;

    void Awake()
    {
        I = this;
    }

    public void UpdateUiOnBuy()
    {
        _coinsLabel.text = DataKeeper.BackendInfo.user.coins.ToString();
    }

    public void CloseWindow()
    {
        gameObject.SetActive(false);
    }
}
