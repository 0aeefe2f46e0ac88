/*
 * Animator-driven network error popup whose retry button tears down the running game and reloads
 * the restart scene. RetryConnection opens the store link if that option is set, then disables the
 * button and hides the popup. Next it disposes the downloading-asset controller and destroys scene
 * objects. Objects whose names are in NetworkErrorPopup.whiteListObjs, and those with certain hide
 * flags, are spared. Finally it loads NetworkErrorPopup.restartScene. While the component is
 * enabled, Update keeps the popup drawn last among its siblings.
 */
using System.Linq;
using UnityEngine.UI;
using UnityEngine;
using TMPro;
using System;

public class NetworkErrorAssetBundlePopup : MonoBehaviour
{
    [Header("Popup")]
    [SerializeField]
    protected Animator AnimController;
    [SerializeField]
    private Image BlackOverlay;

    [SerializeField]
    protected Button closeButton;
    [HideInInspector]
    public bool isClose = false;

    [Header("Setting")]
    public Button RetryConnectBtn;
    public Text TitleText;
    public Text MessageText;
    public Text ButtonText;
    public bool ShowStoreLink = false;
    public string StoreLink = "www.dalvavo.com";

    // Use this for initialization
    void Start()
    {
        RetryConnectBtn.onClick.AddListener(RetryConnection);
        closeButton.gameObject.SetActive(false);
    }

    void Update()
    {
        // Moving to the last sibling every frame keeps the popup above UI added later under the
        // same parent; Deactivate disables the component, which stops this.
        transform.SetAsLastSibling();
    }

    void RetryConnection()
    {
        if (ShowStoreLink)
        {
            Application.OpenURL(StoreLink);
        }

        // Disabled at once so a second press during teardown cannot start another retry.
        RetryConnectBtn.interactable = false;

        Deactivate();

        DiposeAssetBundle();

        DestroyAllGameObjects();

        LoadSceneManager.LoadScene(NetworkErrorPopup.restartScene);
    }

    private void DiposeAssetBundle()
    {
        GameObject _go = GameObject.Find("DownloadingAssetsController");
        // Requires an object named DownloadingAssetsController carrying this component;
        // GameObject.Find returns null when no such active object exists.
        DownloadingAssetController _script = _go.GetComponent<DownloadingAssetController>();
        _script.Dispose();
    }

    private void DestroyAllGameObjects()
    {
        GameObject[] rootObjects = UnityEngine.SceneManagement.SceneManager.GetActiveScene().GetRootGameObjects();
        foreach (GameObject go in rootObjects)
        {
            // The first pass destroys every root of the active scene, which also takes their
            // children. The second pass covers all active objects found and skips white-listed
            // names.
            DeleteGameObject(go.gameObject);
        }

        GameObject[] allObjects = GameObject.FindObjectsOfType<GameObject>();
        for (int i = allObjects.Length - 1; i >= 0; i--)
        {
            GameObject go = allObjects[i].gameObject;

            var isInWhiteList = NetworkErrorPopup.whiteListObjs.Contains(go.name);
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
        // Only these exact flag values are spared, because the tests use equality rather than bit
        // masks.
        if (go.hideFlags == HideFlags.NotEditable
            || go.hideFlags == HideFlags.HideAndDontSave)
        {
            return;
        }

        Debug.Log(">>> destorying..." + go.name);
        Destroy(go);
    }

    public void SpawnPopup()
    {
        this.enabled = true;

        // The show and hide trigger names must match parameters in the Animator controller.
        AnimController.SetTrigger("show");
        isClose = false;
    }

    public virtual void Deactivate()
    {
        this.enabled = false;
        isClose = true;
        AnimController.SetTrigger("hide");
    }
}
