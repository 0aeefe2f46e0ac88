/*
 * A sort-column button that moves to the next sort direction on each click and shows the matching
 * arrow icon. It then raises OnSorting so listeners can re-sort their data. ResetToNormal returns
 * the button to the unsorted state.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class SortingButton : MonoBehaviour
{
    public delegate void OnSortingCallback(SortingButton sortingButton);

    public SortButtonType buttontype;
    public SortType sortType;

    public bool isDefaultAsDescending;

    [SerializeField]
    private RectTransform ascendingIcon;
    [SerializeField]
    private RectTransform descendingIcon;

    public event OnSortingCallback OnSorting;

    private Button button;

    public Button Button { get { return button; } }

    void Start()
    {
        // The click listener is wired in Start, so the Button property returns null until Start
        // has run.
        button = GetComponent<Button>();
        button.onClick.AddListener(SwitchSortType);
    }

    public void SwitchSortType()
    {
        // From None, the first direction depends on isDefaultAsDescending, and later clicks
        // alternate between the two directions without returning to None. For example, with
        // isDefaultAsDescending false: None, then Ascending, Descending, Ascending.
        switch (sortType)
        {
            case SortType.None:
                if (isDefaultAsDescending)
                    SetDescending();
                else
                    SetAscending();
                break;
            case SortType.Ascending:
                SetDescending();
                break;
            case SortType.Descending:
                SetAscending();
                break;
        }

        // The event fires after the new state is set, so handlers read the updated sortType.
        if (OnSorting != null)
            OnSorting(this);
    }

    public void ResetToNormal()
    {
        // Hides both icons and does not raise OnSorting, so listeners must re-sort on their own if
        // needed.
        ascendingIcon.gameObject.SetActive(false);
        descendingIcon.gameObject.SetActive(false);
        sortType = SortType.None;
    }

    public void SetAscending()
    {
        ascendingIcon.gameObject.SetActive(true);
        descendingIcon.gameObject.SetActive(false);
        sortType = SortType.Ascending;
    }

    public void SetDescending()
    {
        ascendingIcon.gameObject.SetActive(false);
        descendingIcon.gameObject.SetActive(true);
        sortType = SortType.Descending;
    }
}
