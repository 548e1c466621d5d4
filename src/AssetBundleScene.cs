/*
 * Adds a Button extension that binds a click callback to a fixed argument, and a component whose
 * Start switches straight to the scene named LoadingScene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Networking;
using UnityEngine.UI;
using LitJson;

public static class ButtonExtension
{
    public static void AddEventListener<T>(this Button btn, System.Action<T> Onclick, T param)
    {
        // The lambda captures param when the listener is added, so every click passes that same
        // value, and each call adds another listener.
        btn.onClick.AddListener(() => { Onclick(param); });
    }
}

public class AssetBundleScene : MonoBehaviour
{
    private AssetBundle assetBundle;
    private string buildFileName = string.Empty;
    private static string mainUrl = "http://cdn.gamehost.example/gamedata/";
    private static string mirrorUrl = "http://dl.mirrorhost.example/data/release/";
    public GameObject[] gojs;
    public Text[] txts;
    public Image[] imgs;
    private static int progressDistance = 1;
    private static float maxTimeOut = 10f;
    private float timeOut, lastRememberProgress;

    void Start()
    {
        // In its default single mode, LoadScene replaces the loaded scenes, and the switch
        // completes on a later frame.
        SceneManager.LoadScene("LoadingScene");
    }
}
