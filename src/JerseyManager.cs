/*
 * Builds club jersey images and caches them as PNG files under persistentDataPath/JerseyImg/. It
 * also maps jersey IDs to shop classes and looks up the sprite layers for custom and premium
 * jerseys. A jersey is rendered by an off-screen camera twice, once with the default sprite shader
 * and once with a grayscale shader. Each render is saved to disk as "<ID>main.png" or
 * "<ID>gray.png". PrepareToSaveClubJersey either starts that rendering coroutine or, when both
 * files already exist, loads them into the mainJerseySprite and grayJerseySprite cache fields. The
 * Get*Jersey methods read those files back, so they need the files to have been written first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Type = System.Type;

[Serializable]
public class JerseyShape
{
    public Sprite ShapeHighlight;
    public Sprite ShapeShadow;
}

[Serializable]
public class JerseyPattern
{
    public Sprite PrimaryPattern;
    public Sprite SecondaryPattern;
}

public class JerseyManager : MonoBehaviour
{
    /// <summary>
    /// Set by the most recent Awake, so inst is null until some JerseyManager has woken.
    /// </summary>
    private static JerseyManager _inst;
    
    public ClubJerseyData currentJerSeyData;
    
    public Camera jerseyCaptureCamera;
    public Transform jerseyCaptureCanvas;
    public SetJerseyTemplate jerseyTemplete;
    public Shader grayScaleShader;
    
    public Sprite mainJerseySprite;
    public Sprite grayJerseySprite;

    /// <summary>
    /// True while SaveClubJerseyTexture is rendering and writing the PNG files. Callers that start
    /// the coroutine indirectly can poll this field to know when the files exist.
    /// </summary>
    public bool isBusy;

    /// <summary>
    /// File name suffixes appended directly to the jersey ID with no separator. For example, ID
    /// "R1" gives "R1main.png".
    /// </summary>
    private string mainJersey = "main.png";
    private string grayScaleJersey = "gray.png";

    [Serializable]
    public class JerseyShapeList
    {
        public string ShapeId;
        public JerseyShape Shape;
        public List<JerseyPatternList> ShapePatternList;
    }

    [Serializable]
    public class JerseyPatternList
    {
        public string PatternId;
        public JerseyPattern Pattern;
    }

    [Serializable]
    public class JerseyNonCustom
    {
        public string Id;
        public Sprite ShirtPattern;
    }

    [SerializeField] 
    public List<JerseyShapeList> JerseyCustomList;

    [SerializeField] private List<JerseyNonCustom> JerseyNonCustomList;
    [SerializeField] 
    public List<Color> JerseyColorList;
    
    public static JerseyManager inst
    {
        get
        {
            return _inst;
        }
    }

    void Awake()
    {
        _inst = this; 
    }
    
    public static ShopItemClass GetTagByData(ClubJerseyData data)
    {
        return GetTagByID(data.ID);
    }
    
    /// <summary>
    /// Checks run in order, so the first match wins. "Free1" gives FREE, because "Free" is tested
    /// before "F". "F3" gives CLUBFAME, "P12" gives PREMIUM, and "X1" gives NONE. A null id throws
    /// when Length is read.
    /// </summary>
    public static ShopItemClass GetTagByID(String id)
    {
        // Any ID longer than ten characters counts as REGULAR, whatever its prefix.
        if (id.Length > 10)
        {
            return ShopItemClass.REGULAR;
        }

        if (id.StartsWith("Free"))
        {
            return ShopItemClass.FREE;
        } else if (id.StartsWith("R"))
        {
            return ShopItemClass.REGULAR;
        } else if (id.StartsWith("P"))
        {
            return ShopItemClass.PREMIUM;
        } else if (id.StartsWith("F"))
        {
            return ShopItemClass.CLUBFAME;
        }

        return ShopItemClass.NONE;
    }
    
    /// <summary>
    /// Premium jerseys are the ones owned by the current user, read fresh from UserManager on each
    /// access.
    /// </summary>
    public List<ClubJerseyData> AllUniqueJerseys    
    {
        get
        {
            return UserManager.Instance.PremiumJerseys;
        }
    }
    
    /// <summary>
    /// Returns the four layers of a custom jersey under the keys "highlight", "shadow", "primary"
    /// and "secondary".
    /// </summary>
    public Dictionary<string, Sprite> GetJerseyImage(ClubJerseyData data)
    {
        Dictionary<string, Sprite> jerseyImage = new Dictionary<string, Sprite>();
        assignPatternToList(data, jerseyImage);
        
        return jerseyImage;    
    }
    
    public Dictionary<string, Sprite> GetUniqueJerseyImage(ClubJerseyData data)
    {
        Dictionary<string, Sprite> jerseyImage = new Dictionary<string, Sprite>();
        
        // Premium jerseys are looked up by exact ID. An ID that is not in JerseyNonCustomList
        // gives null and then throws on ShirtPattern.
        JerseyNonCustom itemToFind = JerseyNonCustomList.FirstOrDefault(jersey => jersey.Id == data.ID);
        
        jerseyImage.Add("shirtPattern", itemToFind.ShirtPattern);
        
        return jerseyImage;
    }

    /// <summary>
    /// The shape is matched by the jersey's Shape converted to a string, and the pattern is matched
    /// within that shape's own list. If either lookup finds nothing, the result is null and the
    /// following Add calls throw NullReferenceException.
    /// </summary>
    private void assignPatternToList(ClubJerseyData jerseyData, Dictionary<string, Sprite> jerseyImage)
    {
        var shapeItemToFind = JerseyCustomList.FirstOrDefault(jersey => jersey.ShapeId == jerseyData.Shape.ToString());
        var shapePatternItemToFind =
            shapeItemToFind.ShapePatternList.FirstOrDefault(s => s.PatternId == jerseyData.Pattern);
        
        jerseyImage.Add("highlight", shapeItemToFind.Shape.ShapeHighlight);
        jerseyImage.Add("shadow", shapeItemToFind.Shape.ShapeShadow);
        jerseyImage.Add("primary", shapePatternItemToFind.Pattern.PrimaryPattern);
        jerseyImage.Add("secondary", shapePatternItemToFind.Pattern.SecondaryPattern);
    }

    public void DeleteCacheJersey()
    {
        SaveHelper.DeleteAllFileFromPath(CacheLocation());
    }
    
    /// <summary>
    /// Loads the active jersey only on first use and then returns the cached sprite.
    /// PrepareToSaveClubJersey and SaveClubJerseyTexture replace that cache.
    /// </summary>
    public Sprite GetMainJersey()
    {
        if (mainJerseySprite == null)
        {
            mainJerseySprite = GetMainJersey(null);
        }

        return mainJerseySprite;
    }
    
    public Sprite GetGrayJersey()
    {
        if (grayJerseySprite == null)
        {
            grayJerseySprite = GetGrayJersey(null);
        }

        return grayJerseySprite;
    }
    

    /// <summary>
    /// A null argument means the club's active jersey. ReadAllBytes throws if the PNG has not been
    /// written yet, so this depends on an earlier save.
    /// </summary>
    public Sprite GetMainJersey(ClubJerseyData data)
    {
        if (data == null)
        {
            data = UserManager.Instance.ClubData.Jerseys[UserManager.Instance.ClubData.ActiveJersey];
        }
        return LoadJerseySprite(CacheLocation() + data.ID + mainJersey);
    }

    public Sprite GetGrayJersey(ClubJerseyData data)
    {
        if (data == null)
        {
            data = UserManager.Instance.ClubData.Jerseys[UserManager.Instance.ClubData.ActiveJersey];
        }
        return LoadJerseySprite(CacheLocation() + data.ID + grayScaleJersey);
    }

    /// <summary>
    /// The 256×256 size is only a starting size; LoadImage resizes the texture to the PNG's
    /// dimensions, and the sprite covers the whole image with a centered pivot.
    /// </summary>
    private Sprite LoadJerseySprite(string path)
    {
        byte[] bytes = System.IO.File.ReadAllBytes(path);
        Texture2D texture = new Texture2D(256, 256);
        texture.LoadImage(bytes);
        return Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
    }

    /// <summary>
    /// Both PNGs must exist to skip rendering. If either is missing, both are re-rendered
    /// asynchronously and the cached sprites are refreshed when rendering finishes. Otherwise both
    /// are loaded right away.
    /// </summary>
    public void PrepareToSaveClubJersey(ClubJerseyData data = null)
    {
        if (data == null)
        {
            data = UserManager.Instance.ClubData.Jerseys[UserManager.Instance.ClubData.ActiveJersey];
        }

        if (!SaveHelper.IsFileExist(CacheLocation() + data.ID + mainJersey) ||
            !SaveHelper.IsFileExist(CacheLocation() + data.ID + grayScaleJersey))
        {
            StartCoroutine(SaveClubJerseyTexture(data));    
        }
        else
        {
            mainJerseySprite = LoadJerseySprite(CacheLocation() + data.ID + mainJersey);
            grayJerseySprite = LoadJerseySprite(CacheLocation() + data.ID + grayScaleJersey);
        }
    }

    /// <summary>
    /// The capture objects must be active before rendering, and the single frame wait lets the
    /// template appear before it is patterned. The main image is captured before the grayscale
    /// material is applied, and that order decides which file gets which look.
    /// </summary>
    public IEnumerator SaveClubJerseyTexture(ClubJerseyData data)
    {
        isBusy = true;
        jerseyCaptureCamera.gameObject.SetActive(true);
        jerseyCaptureCanvas.gameObject.SetActive(true);
        jerseyTemplete.gameObject.SetActive(true);

        yield return new WaitForEndOfFrame();
        
        jerseyTemplete.SetShirtPattern(data);
        
        Image[] imgComponents = jerseyTemplete.GetComponentsInChildren<Image>();
        
        // Every Image under the template gets a fresh default-sprite material, so the main capture
        // is not tinted by a previous grayscale pass.
        foreach (var image in imgComponents)
        {
            image.material = new Material(Shader.Find("Sprites/Default"));
        }
        
        string textureName = data.ID + mainJersey;
        CaptureJersey(textureName);

        // The same images are switched to the grayscale shader, so the second capture is the gray
        // version of the same pattern.
        foreach (var image in imgComponents)
        {
            image.material = new Material(grayScaleShader);
        }
        
        textureName = data.ID + grayScaleJersey;
        CaptureJersey(textureName);
        
        jerseyTemplete.gameObject.SetActive(false);
        jerseyCaptureCanvas.gameObject.SetActive(false);
        jerseyCaptureCamera.gameObject.SetActive(false);

        isBusy = false;

        mainJerseySprite = GetMainJersey(data);
        grayJerseySprite = GetGrayJersey(data);
    }

    /// <summary>
    /// Renders the capture camera into a 512×512 render texture with a 24-bit depth buffer and
    /// copies its pixels into a readable RGBA32 texture. It then writes the PNG, creating the cache
    /// folder first if needed.
    /// </summary>
    private void CaptureJersey(string textureName)
    {
        int resolutionTextureWidth = 512;
        jerseyCaptureCamera.aspect = 1;
        RenderTexture rt = new RenderTexture(resolutionTextureWidth, resolutionTextureWidth, 24);
        jerseyCaptureCamera.targetTexture = rt;
        jerseyCaptureCamera.Render();
        // ReadPixels reads from whichever render texture is active, so rt must be made active
        // before the copy. Active is then reset so later rendering is not redirected.
        RenderTexture.active = rt;

        Texture2D capturedTexture = new Texture2D(resolutionTextureWidth, resolutionTextureWidth, TextureFormat.RGBA32, false);
        capturedTexture.ReadPixels(new Rect(0, 0, resolutionTextureWidth, resolutionTextureWidth), 0, 0);

        RenderTexture.active = null;
        jerseyCaptureCamera.targetTexture = null;

        byte[] bytes = capturedTexture.EncodeToPNG();
        SaveHelper.TryCheckOrCreateFolder(CacheLocation());
        System.IO.File.WriteAllBytes(CacheLocation() + textureName, bytes);
    }

    /// <summary>
    /// Ends with a slash, so IDs and suffixes can be appended directly to build file paths.
    /// </summary>
    private string CacheLocation()
    {
        return Application.persistentDataPath + "/JerseyImg/";
    }

    /// <summary>
    /// Ends after one call without waiting. If rendering is needed, it runs in a separate
    /// coroutine, so completion has to be checked through isBusy.
    /// </summary>
    public IEnumerator CheckingJerseyTexture()
    {
        PrepareToSaveClubJersey();
        yield break;
    }
}
