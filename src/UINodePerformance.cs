/*
 * Renders one player's training outcome as one of four mutually exclusive panels: attribute gains,
 * specialty progress, role progress, or a nothing-gained placeholder. Set reads the gained-entry
 * list from TrainingManager.PlayerResult and hands off to one panel method. Each panel method
 * hides the other three groups before filling its own, so the last call decides what is visible.
 * The specialty and role panels read their maximums from the DataManager singleton's
 * TrainingSettings. Icons and colors come from the serialized UIRefSpec and UIRefRole references.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using TMPro;

public class UINodePerformance : MonoBehaviour
{

    [SerializeField]
    private UIRefRole uiRefRole;
    [SerializeField]
    private UIRefSPEC uiRefSpec;
    [SerializeField]
    private RectTransform noneGroup;

    [Header("Attribute")]
    [SerializeField]
    private RectTransform performanceAttributeGroup;
    [SerializeField]
    private Text attributes1Text;
    [SerializeField]
    private Text attributes2Text;
    [SerializeField]
    private Text moreText;

    [Header("Role")]
    [SerializeField]
    private RectTransform performanceRolesGroup;
    /// <summary>
    /// Holds both the legacy and current role layouts; the role panel method turns the legacy one
    /// off and the current one on.
    /// </summary>
    [SerializeField]
    private GameObject oldRoleGroup;
    [SerializeField]
    private GameObject newRoleGroup;
    [SerializeField]
    private Image rolesImage_old;
    [Space(10f)]
    [SerializeField]
    private Image rolesImage;
    [SerializeField]
    private TextMeshProUGUI rolesText;
    [Space(10f)]
    [SerializeField]
    private Text rolePercentText;
    [SerializeField]
    private Image roleBarProgress;
    [SerializeField]
    private Text roleProgressText;

    [Header("Spec")]
    [SerializeField]
    private RectTransform performanceSpecialtyGroup;
    /// <summary>
    /// Same legacy and current split as the role layouts; only SetOldSpec writes the legacy
    /// specialty widgets.
    /// </summary>
    [SerializeField]
    private GameObject oldSpecGroup;
    [SerializeField]
    private GameObject newSpecGroup;
    [SerializeField]
    private Text specialityText_old;
    [SerializeField]
    private Image specialityImage_old;
    [Space(10f)]
    [SerializeField]
    private Image specialityImage;
    [Space(10f)]
    [SerializeField]
    private Image specialityBarProgress;
    [SerializeField]
    private Text specialityProgressText;
    [SerializeField]
    private Text specialityPercentText;

    /// <summary>
    /// Specialty and role entries are read as "Prefix:value" and only the text after the first
    /// colon is used. An entry without a colon throws, and a specialty value that is not a Guid
    /// string makes the Guid constructor throw. Those two branches apply only when the list has
    /// exactly one entry. A list holding a specialty entry plus anything else goes to the attribute
    /// panel.
    /// </summary>
    public void Set(PlayerData playerData, TrainingManager.PlayerResult playerGain)
    {
        if (playerGain.AttributeGained.Count == 1 && playerGain.AttributeGained[0].StartsWith("Special"))
        {
            Guid speciality = new Guid(playerGain.AttributeGained[0].Split(':')[1]);
            // The gain is shown as a fixed +1, while the bar uses the player's stored total
            // progress.
            SetDataWithSpecialtyTraining(speciality, playerData.SpecialityTrainingProgress, 1);
        }
        else if (playerGain.AttributeGained.Count == 1 && playerGain.AttributeGained[0].StartsWith("Role"))
        {
            string roleName = playerGain.AttributeGained[0].Split(':')[1];
            // Argument order differs from the specialty method: the gain comes before the progress
            // here.
            SetDataWithRoleTraining(roleName, 1, playerData.RoleTrainingProgress);
        }
        else if (playerGain.AttributeGained.Count > 0)
        {
            SetDataWithAttributes(playerGain.AttributeGained);
        }
        else
        {
            // Reached only when the gained list is empty.
            SetNonePerformanceData();
        }
    }

    public void SetDataWithAttributes(List<string> attributes)
    {
        performanceSpecialtyGroup.gameObject.SetActive(false);
        performanceAttributeGroup.gameObject.SetActive(true);
        performanceRolesGroup.gameObject.SetActive(false);
        noneGroup.gameObject.SetActive(false);

        // Groups duplicate names and counts them, then sorts by count, highest first. GroupBy
        // keeps first-appearance order and OrderByDescending is stable, so tied names stay in
        // input order. Example: [Speed, Power, Speed] gives (Speed, 2), (Power, 1). The query is
        // deferred, so each Count and ElementAt below runs it again.
        var orderedData = attributes.GroupBy(x => x).
                          Select(attribute => new { attribute, count = attribute.Count() }).
           OrderByDescending(a => a.count).Select(a => new { attribute = a.attribute.Key, count = a.count });

        attributes1Text.gameObject.SetActive(orderedData.Count() >= 1);
        attributes2Text.gameObject.SetActive(orderedData.Count() >= 2);
        moreText.gameObject.SetActive(orderedData.Count() > 2);

        if (orderedData.Count() >= 1)
        {
            // The repeat count itself is printed as the percent, so Speed gained twice shows "+2%
            // " followed by the converted name.
            attributes1Text.text = "+" + orderedData.ElementAt(0).count + "% " + orderedData.ElementAt(0).attribute.ConvertCamelCase();
        }
        if (orderedData.Count() >= 2)
        {
            // The leading comma joins this label visually to the first one.
            attributes2Text.text = ",+" + orderedData.ElementAt(1).count + "% " + orderedData.ElementAt(1).attribute.ConvertCamelCase();
        }
        if (orderedData.Count() > 2)
        {
            // With five distinct names, the first two are shown and this reads "and 3 more".
            moreText.text = "and " + (orderedData.Count() - 2).ToString() + " more";
        }
    }

    public void SetDataWithSpecialtyTraining(Guid speciality,int specialtyPercentAll, int  specialityGained)
    {
        performanceSpecialtyGroup.gameObject.SetActive(true);
        performanceAttributeGroup.gameObject.SetActive(false);
        performanceRolesGroup.gameObject.SetActive(false);
        noneGroup.gameObject.SetActive(false);

        oldSpecGroup.SetActive(false);
        newSpecGroup.SetActive(true);

        SetSpec(speciality);

        // The casts avoid integer division. Progress 30 with a maximum of 100 fills 0.3 and shows
        // "30/100", where int division would fill 0. A maximum of 0 gives an infinite or NaN fill
        // rather than an exception.
        specialityBarProgress.fillAmount = (float)specialtyPercentAll / (float)Singleton<DataManager>.Instance.TrainingSettings.MaximumSpeciality;
        specialityProgressText.text = specialtyPercentAll.ToString() + "/" + Singleton<DataManager>.Instance.TrainingSettings.MaximumSpeciality;
        specialityPercentText.text = "+" + specialityGained.ToString();
    }

    public void SetDataWithRoleTraining(string roleName, int roleGained, int roleProgress)
    {
        performanceSpecialtyGroup.gameObject.SetActive(false);
        performanceAttributeGroup.gameObject.SetActive(false);
        performanceRolesGroup.gameObject.SetActive(true);
        noneGroup.gameObject.SetActive(false);

        rolePercentText.text = "+" + roleGained.ToString() + " ";
        oldRoleGroup.SetActive(false);
        newRoleGroup.SetActive(true);

        SetRoleNew(roleName);

        int maximumRole = Singleton<DataManager>.Instance.TrainingSettings.MaximumRole;
        roleProgressText.text = roleProgress.ToString() + "/" + maximumRole;
        // Same float division as the specialty bar: 4 of 10 fills 0.4.
        roleBarProgress.fillAmount = (float)roleProgress / (float)maximumRole;
    }

    public void SetRoleNew(string roleName)
    {
        rolesImage.sprite = uiRefRole.iconBgRoles_ar;
        rolesText.text = "AR";
    }


    /// <summary>
    /// An empty Guid, or an ID the DataManager returns null for, leaves the image exactly as it
    /// was. Names are matched exactly and case-sensitively against six specialty names. Any other
    /// name, including an empty or null one, hides the image and logs an error.
    /// </summary>
    public void SetSpec(Guid speciality)
    {
        if (speciality != Guid.Empty)
        {
            SpecialityData speData = Singleton<DataManager>.Instance.GetSpecialityByID(speciality);
            if (speData != null)
            {
                if (string.IsNullOrEmpty(speData.Name))
                {
                    specialityImage.enabled = false;
                }
                specialityImage.enabled = true;
                switch (speData.Name)
                {
                    case "Catcher":
                        specialityImage.sprite = uiRefSpec.iconCatcher;
                        break;
                    case "Fast Bowler":
                        specialityImage.sprite = uiRefSpec.iconFastBowler;
                        break;
                    case "Power Batsman":
                        specialityImage.sprite = uiRefSpec.iconPowerBatsman;
                        break;
                    case "Precision Batsman":
                        specialityImage.sprite = uiRefSpec.iconPrecisionBatsman;
                        break;
                    case "Spin Bowler":
                        specialityImage.sprite = uiRefSpec.iconSpinBowler;
                        break;
                    case "Wicket Keeper":
                        specialityImage.sprite = uiRefSpec.iconWicketKeeper;
                        break;
                    default:
                        specialityImage.enabled = false;
                        Debug.LogError("TrainingReportNode-Performance: unsupported specialtyStr");
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Colors the legacy specialty icon by position category. Index 0 is for no key or no matching
    /// category, 1 for outfield, 2 for wicket keeper and 3 for bowler. Bowler is tested first, so a
    /// position matching several categories takes the earliest branch.
    /// </summary>
    public void SetOldSpec(Guid speciality)
    {
        SpecialityData speData = Singleton<DataManager>.Instance.GetSpecialityByID(speciality);
        DataManager.PositionData pos = Singleton<DataManager>.Instance.GetPositionDataByName(speData.Name);


        // The key is written before the checks, so an empty key still clears the label text.
        specialityText_old.text = pos.PositionKey;
        specialityImage_old.enabled = true;
        if (string.IsNullOrEmpty(pos.PositionKey))
        {
            specialityImage_old.enabled = false;
            specialityImage_old.color = uiRefSpec.specialityColor[0];
        }
        else if (pos.IsBowler())
        {
            specialityImage_old.color = uiRefSpec.specialityColor[3];
        }
        else if (pos.IsWicketKeeper())
        {
            specialityImage_old.color = uiRefSpec.specialityColor[2];
        }
        else if (pos.IsOutField())
        {
            specialityImage_old.color = uiRefSpec.specialityColor[1];
        }
        else
        {
            specialityImage_old.color = uiRefSpec.specialityColor[0];
        }
    }

    /// <summary>
    /// Shown when nothing was gained; hides the three result panels.
    /// </summary>
    public void SetNonePerformanceData()
    {
        performanceSpecialtyGroup.gameObject.SetActive(false);
        performanceAttributeGroup.gameObject.SetActive(false);
        performanceRolesGroup.gameObject.SetActive(false);
        noneGroup.gameObject.SetActive(true);
    }
}
