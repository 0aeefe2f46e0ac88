/*
 * Training screen canvas that exposes the live instance through a static property and sets up the
 * top menu each time it is shown. Leaving the screen clears the drill and player selections held
 * by TrainingManager, so a later visit starts with none selected.
 */
using UnityEngine;

public class Training : BaseContentCanvas 
{
    [SerializeField] RectTransform mainPage;
    [SerializeField] RectTransform subPageGroup;

    /// <summary>
    /// Set in Awake and cleared in OnDestroy, so it is null before this canvas wakes and after it
    /// is destroyed.
    /// </summary>
    public static Training Instance { get; private set; }

    private void Awake()
    {
        Instance = this;    
    }

    private void OnDestroy()
    {
        Instance = null;
    }

	void Start () 
    {
        Init();
	}

    protected override void OnEnable()
    {
        base.OnEnable();

        TopMenu.Instance.SetTitleText("TRAINING");
        TopMenu.Instance.SetSubtitleMode(false);
        TopMenu.Instance.SetSubtitleTraining(true);

        mainPage.gameObject.SetActive(true);

        TopMenu.Instance.SetInfoButton(true);

        PaginationPanel.inst.SetPaginationPageAmount(0);
    }

    protected override void OnDisable()
    {
        TrainingManager.Instance.ClearSelectedDrills();
        TrainingManager.Instance.ClearSelectedPlayers();
    }

    void Update () 
    {
	}

    protected override void SubPageRegister()
    {
        PaginationPanel.inst.SetPaginationPageAmount(0);
    }
}
