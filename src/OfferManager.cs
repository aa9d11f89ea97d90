/*
 * Publishes itself as I, and its close button hides its own object.
 */
using UnityEngine;

public class OfferManager : MonoBehaviour
{
    public static OfferManager I;

    void Awake()
    {
        I = this;
    }

    public void OnCloseBtnClick()
    {
        gameObject.SetActive(false);
    }
}
