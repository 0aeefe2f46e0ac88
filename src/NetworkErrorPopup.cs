/*
 * BasePopup version of the network error screen. Its retry button despawns the popup through
 * UIManager, disposes the downloading-asset controller, destroys scene objects and reloads the
 * restart scene. The static restartScene and whiteListObjs are also read by
 * NetworkErrorAssetBundlePopup, so edits here change both teardown paths.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;
using TMPro;
using System;

public class NetworkErrorPopup : BasePopup
{
    public Button RetryConnectBtn;
    public Text TitleText;
    public Text MessageText;
    public Text ButtonText;
    public bool ShowStoreLink = false;
    public string StoreLink = "www.dalvavo.com";
    /// <summary>
    /// Scene loaded after teardown by both error popups.
    /// </summary>
    public static string restartScene = "Splash";

    /// <summary>
    /// Names of objects that survive the second teardown pass; matching is by exact GameObject
    /// name.
    /// </summary>
    public static HashSet<string> whiteListObjs = new HashSet<string>()
    {
        "UnityFacebookSDKPlugin", "IAPUtil", "IAP EventQueue", 
        "Unity IAP E-Commerce","IronSourceEvents"
    };

    // Use this for initialization
    void Start()
    {
        RetryConnectBtn.onClick.AddListener(RetryConnection);
        // closeButton is inherited, since this class does not declare it.
        closeButton.gameObject.SetActive(false);
    }

    void Update()
    {
        transform.SetAsLastSibling();
    }

    void RetryConnection()
    {
        if (ShowStoreLink)
        {
            Application.OpenURL(StoreLink);
        }

        RetryConnectBtn.interactable = false;

        // Destroy takes effect only at the end of the frame, so the rest of this method still runs
        // through to the scene load after teardown starts.
        UIManager.inst.DespawnPopup("NetworkErrorPopup");

        DiposeAssetBundle();

        DestroyAllGameObjects();

        // Reload
        LoadSceneManager.LoadScene(restartScene);
    }

    private void DiposeAssetBundle()
    {
        GameObject _go = GameObject.Find("DownloadingAssetsController");
        DownloadingAssetController _script = _go.GetComponent<DownloadingAssetController>();
        _script.Dispose();
    }

    private void DestroyAllGameObjects()
    {
        GameObject[] rootObjects = UnityEngine.SceneManagement.SceneManager.GetActiveScene().GetRootGameObjects();
        foreach (GameObject go in rootObjects)
        {
            DeleteGameObject(go.gameObject);
        }

        GameObject[] allObjects = GameObject.FindObjectsOfType<GameObject>();
        // Objects found here can lie outside the active scene, such as those kept across scene
        // loads, which is where the white list takes effect.
        for (int i = allObjects.Length - 1; i >= 0; i--)
        {
            GameObject go = allObjects[i].gameObject;

            var isInWhiteList = whiteListObjs.Contains(go.name);
            if (isInWhiteList)
            {
                Debug.Log(">>> Ignore destroying WhiteList object..." + go.name);
            }
            else
            {
                DeleteGameObject(go);
            }
        }
    }

    private void DeleteGameObject(GameObject go)
    {
        if (go.hideFlags == HideFlags.NotEditable
            || go.hideFlags == HideFlags.HideAndDontSave)
        {
            return;
        }

        Debug.Log(">>> destorying..." + go.name);
        Destroy(go);
    }
}
