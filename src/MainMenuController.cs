using UnityEngine;

public class MainMenuController : MonoBehaviour
{
    public static MainMenuController I;

    [SerializeField] GameObject _specialOfferBtn;
    [SerializeField] GameObject _buttons;

    void Awake()
    {
        I = this;
    }

    /// <summary>
    /// The special offer shows until all its packs are bought (status 0).
    /// </summary>
    public void CheckSpecialOffer()
    {
        _specialOfferBtn.SetActive(PHPNetwork.I.GetOfferStatus() != 0);
    }

    public void ToggleMainMenu(bool flag)
    {
        gameObject.SetActive(flag);
    }

    public void EnableMenu()
    {
        _buttons.SetActive(true);
    }
}
