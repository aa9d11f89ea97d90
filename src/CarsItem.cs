/*
 * Serializable record of a car model with its ids and VIP flag.
 */
using System;
using UnityEngine;

[Serializable]
public class CarsItem
{
    public GameObject CarModel;
    public string Id;
    public bool IsVip;
    public int oldIntId;
}
