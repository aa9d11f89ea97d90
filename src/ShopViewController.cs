using UnityEngine;

public class ShopViewController : MonoBehaviour
{
    public static ShopViewController I;

    [SerializeField] GameObject _panel;

    void Awake()
    {
        I = this;
    }

    public void UpdateCurrentView()
    {
        ItemManager.ClearScrollPanel(_panel.transform);
        foreach (var item in ItemManager.I.GetListItemsByIds(DataKeeper.ShopItems))
        {
            if (item != null)
            {
                ShopItemView.AddCell(_panel, item, SelectedItemType.None);
            }
        }
    }
}
