/*
 * Shows one training drill's title, image and a list of attribute rows built from strings.
 * SetAllSkillData groups the strings and counts duplicates, then creates one hidden copy of
 * attributeNode under Content for each distinct value, in descending count order.
 * PlayAttributesAnimation or ShowAllSkill later reveal those rows, and InitAllSkill destroys them
 * before the next fill. attributeCount ties these steps together by holding how many rows the last
 * list fill created, and timeUsedAnimation tells callers how long the reveal takes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class StartTrainingDrillNode : MonoBehaviour
{
    [SerializeField]
    private RectTransform Content;

    [SerializeField]
    private RectTransform attributeNode;

    [SerializeField]
    private List<Color> specialityColor;

    [SerializeField]
    private TextMeshProUGUI drillName;

    [SerializeField]
    private Image drillImage;

    [SerializeField]
    private UIRefSPEC uiRefSpec;


    /// <summary>
    /// Set only by the list overload of SetAllSkillData. The reveal loops use it as the number of
    /// Content children to touch, so Content is expected to hold exactly those rows, in order.
    /// </summary>
    private int attributeCount = 0;

    public void InitAllSkill(bool playInitAnimation = true)
    {
        // The layout groups are turned off while children are destroyed. Unity's Destroy takes
        // effect at the end of the frame, so the children still count until then. attributeCount
        // keeps its old value until the next list fill.
        Content.GetComponent<VerticalLayoutGroup>().enabled = false;
        foreach (Transform t in Content)
        {
            t.GetComponent<HorizontalLayoutGroup>().enabled = false;
            Destroy(t.gameObject);
        }
        Content.GetComponent<VerticalLayoutGroup>().enabled = true;
        if (playInitAnimation)
        {
            GetComponent<Animator>().Play("initAnimation");
        }
    }

    public void HideAllSkill()
    {
        // Acts on the children of the attributeNode template itself, not on the copies under
        // Content.
        for (int i = 0; i < attributeNode.childCount; i++)
        {
            attributeNode.GetChild(i).gameObject.SetActive(false);
        }
    }
    public void ShowAllSkill()
    {
        // Checks only activeSelf, so a hidden parent does not stop this.
        if (!this.gameObject.activeSelf)
        {
            return;
        }
        // Jumps the drill animation, and each row's animation below, to normalized time 1, their
        // end pose, instead of playing them through.
        GetComponent<Animator>().Play("DrillAnimation", 0, 1);
        if (attributeCount > 0)
        {
            for (int i = attributeCount - 1; i >= 0; i--)
            {
                Content.transform.GetChild(i).gameObject.SetActive(true);
                Content.transform.GetChild(i).GetComponent<Animator>().Play("StartTrainingAnima_1", 0, 1);
            }
        }
    }

    public void SetAllSkillData(string drillTitle, Image image, List<string> attributes)
    {
        drillName.text = Singleton<LocalizationManager>.Instance.GetText(drillTitle).ToUpper();
        drillImage.sprite = image.sprite;
        Debug.Log("attributes NOT null");
        // GroupBy keeps first-seen order and OrderByDescending is stable, so ties stay in input
        // order. For example, ["Speed","Speed","Role:X"] gives Speed (2) and then Role:X (1).
        var attributeCounts = attributes.GroupBy(x => x)
            .Select(attribute => new { attribute, count = attribute.Count() })
            .OrderByDescending(a => a.count)
            .Select(a => new { Value = a.attribute.Key, Count = a.count });
        // The query is deferred, so every Count and ElementAt call runs the grouping again.
        for (int i = 0; i < attributeCounts.Count(); i++)
        {
            // "Speciality" is tested before "Role", so a value containing both is treated as a
            // speciality. The prefix and the ":Done" suffix are stripped to leave the id text.
            if (attributeCounts.ElementAt(i).Value.Contains("Speciality"))
            {
                string specIdText = attributeCounts.ElementAt(i).Value.Replace("Speciality:",string.Empty);
                specIdText = specIdText.Replace(":Done", string.Empty);
                UnityEngine.RectTransform t = Instantiate(attributeNode, Content);
                SetOneSpecialityData(t, attributeCounts.ElementAt(i).Count.ToString(), specIdText);
                t.gameObject.SetActive(false);
            }
            else if (attributeCounts.ElementAt(i).Value.Contains("Role"))
            {
                string roleName = attributeCounts.ElementAt(i).Value.Replace("Role:", string.Empty);
                roleName = roleName.Replace(":Done", string.Empty);
                UnityEngine.RectTransform roleElementT = Instantiate(attributeNode, Content);
                SetOneRoleData(roleElementT, attributeCounts.ElementAt(i).Count.ToString(), roleName);
                roleElementT.gameObject.SetActive(false);
            }
            else
            {
                UnityEngine.RectTransform t = Instantiate(attributeNode, Content);
                // A plain attribute shows its count as a percentage. For example, a value seen 3
                // times gives "+3% " followed by the ConvertCamelCase form of the value.
                SetOneSkillData(t, "+" + attributeCounts.ElementAt(i).Count + "% " + attributeCounts.ElementAt(i).Value.ConvertCamelCase());
                t.gameObject.SetActive(false);
            }
        }
        attributeCount = attributeCounts.Count();
    }

    public void SetAllSkillData(string drillTitle, Image image)
    {
        drillName.text = Singleton<LocalizationManager>.Instance.GetText(drillTitle).ToUpper();
        drillImage.sprite = image.sprite;
    }

    public void PlayAttributesAnimation()
    {
        PlayDrillAnimation();
        StartCoroutine(PlayAttributeAnimation());
    }

    private IEnumerator PlayAttributeAnimation()
    {
        // With no rows the coroutine only waits one frame.
        if (attributeCount == 0)
        {
            yield return new WaitForEndOfFrame();
        }
        else
        {
            // After one second, rows appear from the last to the first, one every 0.2 s. Each
            // newly shown row also triggers "Next" on up to three rows shown before it, at i+1 to
            // i+3.
            yield return new WaitForSeconds(1);
            for (int i = attributeCount - 1; i >= 0; i--)
            {
                Content.transform.GetChild(i).gameObject.SetActive(true);
                if ((i + 1) < attributeCount)
                    Content.transform.GetChild(i + 1).GetComponent<Animator>().SetTrigger("Next");
                if ((i + 2) < attributeCount)
                    Content.transform.GetChild(i + 2).GetComponent<Animator>().SetTrigger("Next");
                if ((i + 3) < attributeCount)
                    Content.transform.GetChild(i + 3).GetComponent<Animator>().SetTrigger("Next");
                yield return new WaitForSeconds(0.2f);
            }
        }
    }

    public float timeUsedAnimation()
    {
        // Matches the coroutine: a 1 s delay plus 0.2 s per row, with a floor of 2 s. For example,
        // 3 rows give max(1.6, 2) = 2, and 10 rows give 3.
        return Mathf.Max(0.2f * attributeCount + 1f, 2);
    }



    //set skill data
    private void SetOneSkillData(RectTransform skill, string attributeText)
    {
        skill.Find("Text").gameObject.SetActive(true);
        skill.Find("Text").GetComponent<TextMeshProUGUI>().text = attributeText;
        skill.Find("Specialty").gameObject.SetActive(false);
        skill.Find("Role").gameObject.SetActive(false);
    }

    private void SetOneSpecialityData(RectTransform skill, string percentText, string specIdText)
    {
        skill.Find("Text").gameObject.SetActive(true);
        skill.Find("Text").GetComponent<TextMeshProUGUI>().text = "+" + percentText;
        Image specImage = skill.Find("Specialty").GetComponent<Image>();
        TextMeshProUGUI specText = skill.Find("Specialty/SpecialityText").GetComponent<TextMeshProUGUI>();
        skill.Find("Role").gameObject.SetActive(false);
        specImage.gameObject.SetActive(false);
        specText.gameObject.SetActive(false);
        // The Guid constructor throws FormatException on text that is not a Guid. An empty Guid
        // leaves only the count text visible.
        Guid specID = new Guid(specIdText);
        if (specID == Guid.Empty)
        {
            return;
        }
        specImage.gameObject.SetActive(true);
        SpecialityData specData = Singleton<DataManager>.Instance.GetSpecialityByID(specID);
        // An id with no SpecialityData falls back to SPEC.NONE for the icon.
        SPEC spec = SPEC.NONE;
        if (specData != null)
        {
            spec = UIHelper.GetSPECFromSpecialtyString(specData.Name);
        }
        specImage.color = Color.white;
        specImage.sprite = uiRefSpec.GetIcon(spec, false);
    }

    private void SetOneRoleData(RectTransform skill, string percentText, string roleName)
    {
        skill.Find("Text").gameObject.SetActive(true);
        skill.Find("Specialty").gameObject.SetActive(false);
        skill.Find("Text").GetComponent<TextMeshProUGUI>().text = "+" + percentText;
        skill.Find("Role").gameObject.SetActive(true);
    }

    public void PlayDrillAnimation()
    {
        // Nothing in this class sets isPlay back to false.
        GetComponent<Animator>().SetBool("isPlay", true);
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
