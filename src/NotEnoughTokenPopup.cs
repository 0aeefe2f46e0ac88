/*
 * Holds yes and no button references for a popup, but attaches no listeners, and Start and Update
 * do nothing.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class NotEnoughTokenPopup : BasePopup
{
    #region VARIABLES
    
    [SerializeField] private Button yesButton;
    [SerializeField] private Button noButton; 
    
    #endregion
    
    private void Start()
    {
    }
    
    private void Update()
    {
    }
}
