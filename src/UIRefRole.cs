using UnityEngine;

/// <summary>
/// Holds the role icons: batsman (bt), bowler (bl) and all-rounder (ar), each with a variant for a
/// role in training.
/// </summary>
public class UIRefRole : MonoBehaviour
{
    public Sprite iconBgRoles_ar;
    public Sprite iconRoles_ar;
    public Sprite iconRoles_bl;
    public Sprite iconRoles_bt;
    public Sprite iconRoles_ar_training;
    public Sprite iconRoles_bl_training;
    public Sprite iconRoles_bt_training;
}
