/*
 * Shows a row of star Images whose sprites are taken in order from sprite groups set in the
 * Inspector. SetQuality converts a CA value into a star count of at least 1. SetQualityStar then
 * fills the first N images and hides the rest, where transform.childCount caps N, so
 * starObjectList needs at least childCount entries.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System;

public class QualityStarGroup : MonoBehaviour
{
    [Serializable]
    public struct StarGroup
    {
        public List<Sprite> starList;
    }
    
    [SerializeField]
    List<Image> starObjectList;
    [SerializeField]
    List<StarGroup> starGroupList;

    public QualityStarGroup()
    {
      
    }

    /// <summary>
    /// Sets the quality star for the star game objects included in this StarGroup. 
    /// If starCount is more than star count, it will set star counts to maximum amount
    /// </summary>
    /// <param name="starCount">The count of the star (range 1 - 10).</param>
    public void SetQualityStar(int starCount)
    {
        // For example, with two groups of 5 sprites and starCount 7, the first group is added
        // whole, making spriteCount 5. In the second group unAddedStar is 2 and listStartIndex is
        // 3, so sprites 3 and 4 are added. A partly used group gives its last sprites, not its
        // first.
        int starCountToSet = Mathf.Min(starCount, transform.childCount);
        List<Sprite> starSpriteList = new List<Sprite>(starCountToSet);
        int spriteCount = 0;
        foreach (StarGroup starGroup in starGroupList)
        {
            if (starCountToSet >= starGroup.starList.Count + spriteCount)
            {
                starSpriteList.AddRange(starGroup.starList);
                spriteCount += starGroup.starList.Count;
            }
            else
            {
                int unAddedStar = starCountToSet - spriteCount;
                int listStartIndex = (starGroup.starList.Count - unAddedStar);
                for (int i = 0; i < unAddedStar; i++)
                {
                    starSpriteList.Add(starGroup.starList[i + listStartIndex]);
                }
                break;
            }
        }

        for (int i = 0; i < starCountToSet; i++)
        {
            starObjectList[i].gameObject.SetActive(true);
            starObjectList[i].sprite = starSpriteList[i];
        }

        for (int i = starCountToSet; i < transform.childCount; i++)
        {
            starObjectList[i].gameObject.SetActive(false);
        }
    }

    public void SetQuality(float CA)
    {
        int star = QualityUtil.GetStarFromCA(CA);
        if (star < 1)
        {
            star = 1;
        }
        SetQualityStar(star);
    }
}
