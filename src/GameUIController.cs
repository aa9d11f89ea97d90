using UnityEngine;

public class GameUIController : MonoBehaviour
{
    public static GameUIController I;

    public NewRespawnOfferManager _respawnMenu;

    void Awake()
    {
        I = this;
    }
}
