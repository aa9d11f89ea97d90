/*
 * Refills the shop panel with one text cell per item that ItemManager resolves from
 * DataKeeper.ShopItems.
 */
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
            // Null entries from the lookup get no cell.
            if (item != null)
            {
                // The cell's name is the panel's name, a slash and the item id; for example, a
                // panel "panel" and item "ak" give "panel/ak".
                var cell = new GameObject(_panel.name + "/" + item.Id).AddComponent<tk2dTextMesh>();
                cell.transform.SetParent(_panel.transform);
                cell.text = item.Id;
            }
        }
    }
}
