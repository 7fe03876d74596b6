// Stand-in for the shop's Unity scene (scenes are not written): builds the objects that StoreController finds.
using Soomla.Store.ValmeraAssets;
using UnityEngine;
using UnityEngine.UI;

public static class ShopScene
{
    public static StoreController Load()
    {
        Engine.Unload("shop");
        new GameObject("GoogleAnalytics").AddComponent<GoogleAnalytics>();
        var popUp = new GameObject("PopUp");
        foreach (var box in new[] { "RateBox", "LikeBox", "ExitGameBox", "GiftCodeBox" }) Child(popUp, box);
        foreach (var box in new[] { "MessageBox", "PleaseWaitBox" }) Child(Child(Child(popUp, box), "Box"), "TextMess").AddComponent<Text>();
        var shop = new GameObject("StoreController").AddComponent<StoreController>();
        shop.GoldNumber = new GameObject("GoldNumber").AddComponent<Text>();
        return shop;
    }

    static GameObject Child(GameObject parent, string name)
    {
        var child = new GameObject(name);
        child.transform.SetParent(parent.transform);
        return child;
    }
}
