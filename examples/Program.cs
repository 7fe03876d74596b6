/*
 * Drives the shop from standard input, one command per line. "wait N" advances N seconds in
 * 0.1-second frames, "back" holds Escape for one frame, and any other word calls the
 * StoreController method of that name. Each command is followed by one frame and a print of the
 * open pop-ups and the gold.
 */
using System;
using System.Globalization;
using System.Linq;
using Soomla.Store.ValmeraAssets;
using UnityEngine;
using UnityEngine.UI;

var shop = ShopScene.Load();
Engine.Frame(0.1f);
Show();
string line;
while ((line = Console.ReadLine()) != null)
{
    var words = line.Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
    if (words.Length == 0) continue;
    var button = typeof(StoreController).GetMethod(words[0]);
    // For example, wait 1.5 gives Math.Round(15.0) = 15 frames.
    if (words[0] == "wait")
        for (var frames = Math.Round(float.Parse(words[1], CultureInfo.InvariantCulture) * 10); frames > 0; frames--) Engine.Frame(0.1f);
    else if (words[0] == "back") Input.held.Add(KeyCode.Escape);
    else if (button == null) Console.WriteLine("No button " + words[0]);
    else button.Invoke(shop, button.GetParameters().Select(p => Convert.ChangeType(words[1], p.ParameterType, CultureInfo.InvariantCulture)).ToArray());
    if (Application.loadedLevelName != "shop") break;
    Engine.Frame(0.1f);
    Input.held.Clear();
    Show();
}

void Show()
{
    // A box with no Box/TextMess child prints just [name], because TrimEnd drops the space left
    // before the null text.
    foreach (Transform box in GameObject.Find("PopUp").transform)
        if (box.gameObject.activeSelf)
            Console.WriteLine(("[" + box.gameObject.name + "] " + GameObject.Find(box.gameObject.name + "/Box/TextMess")?.GetComponent<Text>().text).TrimEnd());
    Console.WriteLine("Gold: " + shop.GoldNumber.text);
}
