/*
 * Shows a player's role on a UI node. Set parses the PlayerData role string into ROLES, switches
 * to the new role view with SwitchRole, and passes the role and training flag to SetRoles, which
 * fills the text, the icon and the training markers. SetOldRole and SetOldRoleTraining fill the
 * older row of role images instead. Nothing in this class turns that row back on once SwitchRole
 * has hidden it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UINodeRole : MonoBehaviour
{
    #region View. --- (Old and Need to fix)
    [Header("Old Role")]
    [SerializeField] private Image[] roleGroup;
    #endregion

    #region View. --- (New and Need to fix)
    [Header("New Role")]
    [SerializeField] private TextMeshProUGUI textRoles_Fix;
    [SerializeField] private Image imageRoles1_Fix;
    [SerializeField] private GameObject arrow_Fix;
    [SerializeField] private GameObject trainingRoles2_Fix;
    [SerializeField] private Sprite iconBgRoles_training;

    [SerializeField] private Sprite iconBgRoles_ar;
    [SerializeField] private Sprite iconBgRoles_bl;
    [SerializeField] private Sprite iconBgRoles_bt;
    #endregion

    #region Switch Group
    [Header("Switch Group")]
    [SerializeField] private GameObject newRole;
    [SerializeField] private GameObject oldRole;
    #endregion

    public void Set(PlayerData playerData)
    {
        
        SwitchRole();
        ROLES _role = ROLES.NONE;
        if(!string.IsNullOrEmpty(playerData.Role))
        {
            // Parsing ignores case, so "ar" maps to ROLES.AR; a non-empty string that names no
            // ROLES member makes Enum.Parse throw.
            _role = (ROLES)System.Enum.Parse(typeof(ROLES), playerData.Role, true);
        }
        SetRoles(_role, playerData.IsTrainingRole);
    }

    public void SwitchRole()
    {
        newRole.SetActive(true);
        oldRole.SetActive(false);
    }

    public void SetRoles(ROLES roleBase, bool isTraining)
    {
        
        // The training markers are set before the switch so that the AR case can turn them off
        // again afterwards.
        if (isTraining)
        {
            arrow_Fix.SetActive(true);
            trainingRoles2_Fix.SetActive(true);
        }
        else
        {
            arrow_Fix.SetActive(false);
            trainingRoles2_Fix.SetActive(false);
        }
        

        imageRoles1_Fix.enabled = roleBase != ROLES.NONE;
        switch (roleBase)
        {
            // NONE changes only the text; the icon is hidden above so no earlier sprite shows.
            case ROLES.NONE:
                textRoles_Fix.text = "?";
                break;

            case ROLES.BT:
                imageRoles1_Fix.sprite = iconBgRoles_bt;
                textRoles_Fix.text = "BT";
                break;

            case ROLES.BL:
                imageRoles1_Fix.sprite = iconBgRoles_bl;
                textRoles_Fix.text = "BL";
                break;

            case ROLES.AR:
                imageRoles1_Fix.sprite = iconBgRoles_ar;
                textRoles_Fix.text = "AR";

                //force falsed if Training role in all roles -----
                if (isTraining)
                {
                    arrow_Fix.SetActive(false);
                    trainingRoles2_Fix.SetActive(false);

                    Debug.LogWarning("You've already AR role so should't training.");
                }
                break;
        }
    }

    public void SetOldRole(List<string> roles)
    {
        // roles must have no more entries than roleGroup; entry i fills slot i in order, and the
        // second loop hides the slots left over, e.g. two roles with four slots show slots 0-1 and
        // hide 2-3.
        for (int i = 0; i < roles.Count; i++)
        {
            roleGroup[i].gameObject.SetActive(true);
            roleGroup[i].sprite = UIManager.inst.GetRoleImage(roles[i]);
        }

        for (int i = roles.Count; i < roleGroup.Length; i++)
        {
            roleGroup[i].gameObject.SetActive(false);
        }
    }
    public void SetOldRoleTraining(string role)
    {
        // Only slot 1 is touched, so roleGroup needs at least two images; the other slots keep
        // whatever SetOldRole left.
        roleGroup[1].gameObject.SetActive(true);
        roleGroup[1].sprite = UIManager.inst.GetRoleImage(role, true);
    }
}
