/*
 * Transfer screen canvas; each show turns off the top menu subtitle, turns on its info button and
 * resets pagination to zero pages.
 */
using UnityEngine;

public class Transfer : BaseContentCanvas 
{	
	void Start () 
    {
        Init();
	}

    protected override void SubPageRegister()
    {
        PaginationPanel.inst.SetPaginationPageAmount(0); 
    }

	void Update () 
    {
	}

    protected override void OnEnable()
    {
        TopMenu.Instance.SetSubtitleMode(false);
        TopMenu.Instance.SetInfoButton(true);

        PaginationPanel.inst.SetPaginationPageAmount(0);
    }

    protected override void OnDisable()
    {
    }
}
