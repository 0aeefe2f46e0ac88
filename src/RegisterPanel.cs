using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The register pages shown by LoadingSceneController when login fails. One page is shown at a time;
/// the first asks the manager's name (NextPage). OnNextPage tells the pages which one became current.
/// GuestRegister registers the guest with the data the pages filled in and then goes on as a
/// successful login does.
/// </summary>
public class RegisterPanel : MonoBehaviour
{
    public static RegisterPanel Instance { get; private set; }

    // The pages in order; left empty, the panel's direct children are taken.
    [SerializeField] private List<RectTransform> pages = new List<RectTransform>();
    private int pageIndex;

    // The first page: the manager's name, and the warning shown when it is left empty.
    [SerializeField] private InputField managerNameInputField;
    [SerializeField] private Text managerNameWarningText;

    public event Action<RectTransform> OnNextPage;

    public RectTransform CurrentPage { get { return pages[pageIndex]; } }

    public UserGuestData Data { get; private set; } = new UserGuestData();

    void Awake()
    {
        Instance = this;
        if (pages.Count == 0)
        {
            foreach (Transform child in transform)
            {
                pages.Add(child as RectTransform);
            }
        }
        ShowPage(0);
    }

    void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
    }

    /// <summary>
    /// Does nothing on the first page.
    /// </summary>
    public void PreviousPage()
    {
        if (pageIndex > 0)
        {
            ShowPage(pageIndex - 1);
        }
    }

    /// <summary>
    /// The first page's next button (wired in the editor): the manager's name goes into Data.Name and
    /// the next page shows. An empty name is refused, its field outlined and the warning shown, as the
    /// location page refuses an empty club name.
    /// </summary>
    public void NextPage()
    {
        managerNameInputField.text = managerNameInputField.text.TrimEnd();
        bool isEmpty = string.IsNullOrEmpty(managerNameInputField.text);
        managerNameInputField.GetComponent<Outline>().enabled = isEmpty;
        managerNameWarningText.gameObject.SetActive(isEmpty);
        if (isEmpty)
        {
            return;
        }

        Data.Name = managerNameInputField.text;
        ShowPage(pageIndex + 1);
    }

    void ShowPage(int index)
    {
        pageIndex = index;
        for (int i = 0; i < pages.Count; i++)
        {
            pages[i].gameObject.SetActive(i == index);
        }
        if (OnNextPage != null)
        {
            OnNextPage(CurrentPage);
        }
    }

    /// <summary>
    /// Registers through AuthenticationManager.Register (RegisterAndLogin); its reply is mapped like
    /// a login's. Success loads MainScene; failure starts the current page over so the player can
    /// try again.
    /// </summary>
    public void GuestRegister()
    {
        AuthenticationManager.Instance.Register(Data, (bool isSuccess) =>
        {
            Debug.Log("Register: " + isSuccess);
            UserManager.Instance.IsLogin = isSuccess;
            if (isSuccess)
            {
                SceneManager.LoadScene("MainScene");
                return;
            }

            Debug.LogError("RegisterPanel: registering the guest failed.");
            ShowPage(pageIndex);
        });
    }
}
