using System.Linq;
using UnityEngine;

// deathMatchInventory

public class InventoryInfoDeathMatch {

    public short[] I; //ids of Items for purchased_items_mobile            
    public byte[] C; //count of Items                       
    public byte[] S; //    selected 1 / 0                
    public short[] E; //equipped               index from ids of Items (for Wear)

    public InventoryInfoDeathMatch()
    {

    }

    /// <summary>
    /// I, C and S are parallel arrays of inventcount entries indexed alike. E is sized separately
    /// by equipmentcount.
    /// </summary>
    public InventoryInfoDeathMatch(int inventcount, int equipmentcount)
    {
        I = new short[inventcount];
        C = new byte[inventcount];
        S = new byte[inventcount];
        E = new short[equipmentcount];
    }
}
