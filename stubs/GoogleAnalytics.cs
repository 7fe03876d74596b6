// Stand-in for the Google Analytics plug-in: LogScreen only logs the title; nothing is sent.
using UnityEngine;

public class GoogleAnalytics : MonoBehaviour
{
    public static GoogleAnalytics instance;
    void Awake() { instance = this; }
    public void LogScreen(string title) => Debug.Log("GoogleAnalytics.LogScreen " + title);
}
