/*
 * Scene-wide single instance that gives static lookup of inspector-assigned sprites by string key,
 * from one of two lists chosen by category.
 */
using UnityEngine;
using System.Linq;
using System;

public class SpriteManager : MonoBehaviour
{
    private static SpriteManager instance;
    // Use this for initialization
    void Awake()
    {
        // An older instance's whole GameObject is destroyed, so the newest instance wins.
        if(instance != null && instance != this){
            Destroy(instance.gameObject);
        }
        instance = this;
    }

    /// <summary>
    /// Returns the first entry whose key matches; with no match, sData stays null and reading its
    /// sprite throws.
    /// </summary>
    public static Sprite GetSpriteByKey(string key, Category cat = Category.Generic)
    {
        SpriteData sData = null;
        switch(cat) { 
            case Category.Generic:
                sData = instance.sprites.FirstOrDefault(s => s.key == key);
                break;
            case Category.Icon:
                sData = instance.iconSprites.FirstOrDefault(s => s.key == key);
                break;
        }
        return sData.sprite;
    }

    [SerializeField]
    SpriteData[] sprites;
    [SerializeField]
    SpriteData[] iconSprites;


    [Serializable]
    public class SpriteData{
        public string key;
        public Sprite sprite;
    }

    public enum Category{
        Generic, Icon
    }
}
