// Stand-in for the ad service behind AdManager (not rebuilt): it shows no ad and prints that one
// was asked for.
using System;
using UnityEngine;

public class AdManager : MonoBehaviour
{
    public static AdManager instance;

    void Awake()
    {
        instance = this;
    }

    public void ShowAd(string placement)
    {
        Console.WriteLine("Ad requested: \"" + placement + "\"");
    }
}
