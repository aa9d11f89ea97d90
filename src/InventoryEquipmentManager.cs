using UnityEngine;

public class InventoryEquipmentManager : MonoBehaviour
{
    public static InventoryEquipmentManager I;

    void Awake()
    {
        I = this;
    }

    public void DisableAllBackLIghts()
    {
        // This turns off the back light of every slot found, wherever it sits.
        foreach (var slot in FindObjectsOfType<InventoryEqupmentItemView>())
        {
            slot.ToggleBackLight(false);
        }
    }
}
