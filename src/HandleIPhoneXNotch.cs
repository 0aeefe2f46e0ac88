/*
 * Adapts a main menu to screens that may have a side notch. SetMainMenuAtStart and ManageNotch
 * move mainMenu_rect horizontally for the notch side and then call SetAlpha. SetAlpha fades the
 * two menu CanvasGroups by where mainMenuContainer_rect sits between mainMenu_posX_hide and
 * mainMenu_posX_show. AdjustLayout copies the horizontal insets of the safe-zone rect onto the
 * content canvas. The three public methods report orientation and whether a notch is likely from
 * the aspect ratio.
 */
using UnityEngine;

public class HandleIPhoneXNotch : MonoBehaviour
{
    [SerializeField] bool haveNotch;
    [SerializeField] CanvasGroup mainMenu_canvas;
    [SerializeField] CanvasGroup mainMenu_bg_canvas;
    [SerializeField] RectTransform mainMenuContainer_rect;
    [SerializeField] float mainMenu_posX_hide = -640;
    [SerializeField] float mainMenu_posX_show = -500;
    [SerializeField] float mainMenu_posX_space;
    [SerializeField] float mainMenu_posX;
    [SerializeField] float mainMenu_alpha;
    [SerializeField] RectTransform iPhoneXSafeZone_rect;
    [SerializeField] RectTransform containCanvas_rect;
    [SerializeField] bool isLandscapeLeft = true;
    [SerializeField] RectTransform mainMenu_rect;
    [SerializeField] float ratio;
    [Header("Virtual Value For testing")]
    [SerializeField] bool test_haveNotch;
    [SerializeField] bool test_LandscapeLeft;

    void Start() { }
    void Update()
    {
    }

    void SetMainMenuAtStart(bool isHaveNotch, bool isLandscapeLeft)
    {
        if (isHaveNotch)
        {
            if (isLandscapeLeft)
            {
                // Landscape left shifts the menu 80 units right; landscape right puts it back at
                // 0.
                mainMenu_rect.anchoredPosition = new Vector2(80, mainMenu_rect.anchoredPosition.y);
            }
            else
            {
                mainMenu_rect.anchoredPosition = new Vector2(0, mainMenu_rect.anchoredPosition.y);
            }
            SetAlpha(mainMenu_posX_hide, mainMenu_posX_show);

        }
    }

    void ManageNotch(bool isHaveNotch, bool isLandscapeLeft)
    {
        if (isHaveNotch)
        {
            if (isLandscapeLeft)
            {
                // Only a position at or left of 0 is moved, so any positive x already set is kept.
                if (mainMenu_rect.anchoredPosition.x <= 0)
                {
                    mainMenu_rect.anchoredPosition = new Vector2(80, mainMenu_rect.anchoredPosition.y);
                }

            }
            else
            {
                if (mainMenu_rect.anchoredPosition.x != 0)
                {
                    mainMenu_rect.anchoredPosition = new Vector2(0, mainMenu_rect.anchoredPosition.y);
                }
            }
            SetAlpha(mainMenu_posX_hide, mainMenu_posX_show);

        }

    }




    void SetAlpha(float posX_hide, float posX_show)
    {
        mainMenu_posX = mainMenuContainer_rect.anchoredPosition.x;

        // Example with hide -640 and show -500: an x of -500 or more is fully opaque, below -640
        // fully clear, and -570 gives (-570 + 640) / 140 = 0.5.
        if (mainMenuContainer_rect.anchoredPosition.x >= posX_show)
        { 
            // The end states write alpha only when it differs; the middle range writes it on every
            // call.
            if (mainMenu_canvas.alpha != 1f)
            {
                mainMenu_canvas.alpha = 1f;

            }
            if (mainMenu_bg_canvas.alpha != 1f)
            {
                mainMenu_bg_canvas.alpha = 1f;

            }

        }
        else if (mainMenuContainer_rect.anchoredPosition.x < posX_hide)
        {
            if (mainMenu_canvas.alpha != 0f)
            {
                mainMenu_canvas.alpha = 0f;

            }
            if (mainMenu_bg_canvas.alpha != 0f)
            {
                mainMenu_bg_canvas.alpha = 0f;

            }
        }
        else
        {
            mainMenu_posX_space = posX_show - (posX_hide);
            mainMenu_alpha = (mainMenuContainer_rect.anchoredPosition.x - posX_hide) / mainMenu_posX_space;
            mainMenu_canvas.alpha = mainMenu_alpha;
            mainMenu_bg_canvas.alpha = mainMenu_alpha;
        }


    }

    void AdjustLayout(bool isHaveNotch)
    {
        if (isHaveNotch)
        {
            // offsetMin.x and offsetMax.x are the left and right insets; the vertical offsets are
            // kept.
            containCanvas_rect.offsetMin = new Vector2(iPhoneXSafeZone_rect.offsetMin.x, containCanvas_rect.offsetMin.y);
            containCanvas_rect.offsetMax = new Vector2(iPhoneXSafeZone_rect.offsetMax.x, containCanvas_rect.offsetMax.y);
        }
        else
        {
            containCanvas_rect.offsetMin = new Vector2(0f, containCanvas_rect.offsetMin.y);
            containCanvas_rect.offsetMax = new Vector2(0f, containCanvas_rect.offsetMax.y);
        }
    }

    public bool IsLandscapeLeft()
    {
        // Only Screen.orientation LandscapeRight returns false; portrait, unknown or auto-rotation
        // states all fall through to true.
        if (Input.deviceOrientation == DeviceOrientation.LandscapeLeft || Screen.orientation == ScreenOrientation.LandscapeLeft|| Screen.orientation == ScreenOrientation.LandscapeLeft)
        {
            return true;
        }
        else if (Screen.orientation == ScreenOrientation.LandscapeRight)
        {
            return false;
        }
        return true;
    }


    public bool IsIPhoneX()
    {

        // Always false.
        return false;

    }

    public bool IsMaybeHaveNotch()
    {
        // Stored for inspection. A 2436 by 1125 screen gives about 2.17, which is compared against
        // LayoutRatio.Ratio_IPhoneX.
        ratio = (float)Screen.width / (float)Screen.height;
        if (ratio >= LayoutRatio.Ratio_IPhoneX)
        {
            return true;
        }
        return false;
    }
}
