/*
 * Static helpers that spawn, remove and query the loading popup by its registered name through
 * UIManager. IsShowing only checks that the popup exists, while IsActive also requires
 * popupActive.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoaderPopup : BasePopup
{
    public static void Show()
    {
        UIManager.inst.SpawnPopup("LoaderPopup");
    }

    public static void Hide()
    {
        UIManager.inst.DespawnPopup("LoaderPopup");
    }

    public static bool IsShowing()
    {
        return UIManager.inst.GetPopup("LoaderPopup") != null;
    }

    public static bool IsActive()
    {
        BasePopup p = UIManager.inst.GetPopup("LoaderPopup");
        if (p == null)
            return false;
        return p.popupActive;
    }
}
