using UnityEngine;

public class PurchaseGoldManager : MonoBehaviour
{
    public static PurchaseGoldManager I;

    [SerializeField] GameObject _purchaseMenu;
    [SerializeField] GameObject _blockWindow;
    [SerializeField] GameObject _goldPanel;
    [SerializeField] tk2dTextMesh _coinsLabel;

    void Awake()
    {
        I = this;
    }

    public void OpenPurchaseMenu()
    {
        // This only shows the menu; nothing is bought here.
        _purchaseMenu.SetActive(true);
    }

    public void SetupCoins(int coins)
    {
        // This shows the given number and neither reads nor changes the profile's coins.
        _coinsLabel.text = coins.ToString();
    }

    public void ToggleBlockWindow(bool flag)
    {
        _blockWindow.SetActive(flag);
    }

    public void EnableGoldPanel()
    {
        _goldPanel.SetActive(true);
    }
}
