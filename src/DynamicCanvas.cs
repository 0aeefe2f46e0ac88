/*
 * Keeps one Canvas per page name, cloning templateCanvas on first request and caching the clone in
 * canvases. inst is assigned in Start, so GetContentCanvas called before then fails on a null
 * inst. CheckingJerseyTexture is a coroutine that shows the loader popup while JerseyManager
 * prepares the club jersey save, then invokes the callback.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DynamicCanvas : MonoBehaviour
{
    public static DynamicCanvas inst = null;

    [SerializeField] public Canvas templateCanvas;
    [SerializeField] private List<Canvas> canvases;
    [SerializeField] private Canvas squadCanvas;

    void Start()
    {
        inst = this;
    }

    public static Canvas GetContentCanvas(string pageName)
    {
        // Canvases already in the list match by their object name.
        Canvas targetCanvas = inst.canvases.Find(c => c.name == GetCanvasName(pageName));
        if (targetCanvas == null)
        {
            targetCanvas = Instantiate(inst.templateCanvas);
            targetCanvas.gameObject.SetActive(true);
            targetCanvas.name = GetCanvasName(pageName);
            inst.canvases.Add(targetCanvas);
        }

        return targetCanvas;
    }

    IEnumerator CheckingJerseyTexture(System.Action callBack)
    {
        LoaderPopup.Show();
        JerseyManager.inst.PrepareToSaveClubJersey(null);

        yield return new WaitWhile(() => JerseyManager.inst.isBusy);

        LoaderPopup.Hide();

        callBack();
    }

    private static string GetCanvasName(string pageName)
    {
        // "squad" becomes "SquadCanvas"; an empty name throws from Substring.
        return pageName.Substring(0, 1).ToUpper() + pageName.Substring(1) + "Canvas";
    }
}
