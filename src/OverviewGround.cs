/*
 * Abstract base for ground views: it holds the current facility, upgrade and busy state, a block
 * overlay and a popup-on-visit flag, and declares navigation and popup hooks that do nothing here.
 * Subclasses override the hooks and set _isStart once they are ready.
 */
using System;
using UnityEngine;

public abstract class OverviewGround : MonoBehaviour
{
    [SerializeField] protected FacilityType currentFacility;
    [SerializeField] protected bool isBuilding;
    /// <summary>
    /// Upgrade end time kept for subclasses.
    /// </summary>
    [SerializeField] protected DateTime timeEnd;
    protected bool isBusy;
    /// <summary>
    /// Callback slot for when a facility upgrade ends; nothing in this class invokes it.
    /// </summary>
    protected Action onUpgradeFacilityFinish;
    /// <summary>
    /// Readiness flag read by SettingIsReady; it starts false and nothing in this class sets it.
    /// </summary>
    protected bool _isStart = false;
    [SerializeField] protected GameObject blockObject;
    [SerializeField] protected bool isShowPopupWhenVisitBuilding = true;
    
    /// <summary>
    /// Navigation and popup hooks below are empty here, so calling them on a subclass that doesn't
    /// override them does nothing.
    /// </summary>
    public virtual void UpdateGround()
    {
    }

    public virtual void AutoClickZoomOutButton()
    {
    }

    public virtual void AutoClickFullViewButton()
    {
    }

    public virtual void ShowPopup()
    {
    }

    public virtual void HidePopup()
    {
    }

    public virtual void GoToHome(float time = 1.0f)
    {
    
    }

    public virtual void GoToStdiumInStadiumArea(float time = 1.0f)
    {
    
    }

    public virtual void GotoBuildingArea(FacilityType facilityType, float time = 1.0f)
    {
    
    }

    public void SetShowPopupWhenVisitBuilding(bool isShow)
    {
        isShowPopupWhenVisitBuilding = isShow;
    }

    /// <summary>
    /// Callers can poll this before navigating; it is true only after a subclass sets _isStart.
    /// </summary>
    public bool SettingIsReady()
    {
        return _isStart;
    }

    /// <summary>
    /// Turns the block overlay on or off; blockObject must be assigned, or this throws.
    /// </summary>
    public void SetBlockGround(bool isBlock)
    {
        blockObject.SetActive(isBlock);
    }
}
