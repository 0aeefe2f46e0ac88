/*
 * Swaps the background sprite of one item in a Dropdown's open list for lineSprite. Start records
 * the dropdown's child count. Update treats one extra child as the list being open and calls
 * InsertLine until it succeeds, then resets isSet when the count changes again so the next opening
 * is handled.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class InsertLineDropDown : MonoBehaviour
{
    [SerializeField] Dropdown dropdown;
    [SerializeField] Sprite lineSprite;
    public int insertLineNum;

    [Header("For Check Value")]
    [SerializeField] bool isSet;
    [SerializeField] int currentchild;
    // Use this for initialization
    void Start()
    {
        currentchild = dropdown.gameObject.transform.childCount;
    }

    // Update is called once per frame
    void Update()
    {
        if (dropdown.gameObject.transform.childCount == currentchild + 1)
        {
            if (!isSet)
                isSet = InsertLine(insertLineNum);
        }
        else
        {
            isSet = false;
        }
    }

    public bool InsertLine(int i)
    {

        var content = dropdown.gameObject.transform.Find("Dropdown List/Viewport/Content");

        if (content != null)
        {
            // With too few items this returns false, so Update retries on later frames while the
            // list is open.
            if (i < content.childCount)
            {
                // An item without an "Item Background" child leaves this null, and reading its
                // Image then throws.
                var item = content.GetChild(i).Find("Item Background");
                item.GetComponent<Image>().sprite = lineSprite;
                return true;
            }
            else
            {
                return false;
            }
        }
        else return false;
    }
}
