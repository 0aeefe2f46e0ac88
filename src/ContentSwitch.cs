/*
 * Shows one of two content panels, either by flipping both active states or by setting them from a
 * flag, and then refreshes player highlighting on the Squad table when a Squad instance exists.
 * When a switch is made while this object is inactive, a flag stops OnEnable from resetting to
 * content1.
 */
using UnityEngine;

public class ContentSwitch : MonoBehaviour
{
    public RectTransform animCtrler;
    public bool flipped;
    public RectTransform content1;
    public RectTransform content2;
    /// <summary>
    /// Set by a switch made while inactive and cleared in OnDisable, so it lasts only until the
    /// next enable.
    /// </summary>
    private bool isPresetContentBeforeActive;

    public void playFlippedAnimation()
    {
        //Play animation here
        animCtrler.GetComponent<Animator>().SetTrigger("Flip");
    }

    public void switchContent()
    {
        if(!gameObject.activeSelf || !gameObject.activeInHierarchy) 
        {
            isPresetContentBeforeActive = true;
        }

        content1.gameObject.SetActive(!content1.gameObject.activeSelf);
        content2.gameObject.SetActive(!content2.gameObject.activeSelf);

        if (Squad.Instance != null)
        {
            Squad.Instance.TablePage.UnhilightPlayers();

            // Subsquad players are highlighted only when content2 ends up visible in the
            // hierarchy.
            if(content2.gameObject.activeInHierarchy) {
                Squad.Instance.TablePage.HilightSubsquadPlayers();
            }
        }
    }

    public void switchContent(bool isEnable)
    {
        if(!gameObject.activeSelf || !gameObject.activeInHierarchy) 
        {
            isPresetContentBeforeActive = true;
        }
        
        content1.gameObject.SetActive(isEnable);
        // The Flip trigger is set between the two SetActive calls, so both panels change in the
        // same call.
        playFlippedAnimation();
        content2.gameObject.SetActive(!isEnable);

        if (Squad.Instance != null)
        {
            Squad.Instance.TablePage.RefreshHighlightPlayers();
        }
    }

    /// Reset to show Content1
    public void ResetContent()
    {
        if(content1 != null && content2 != null)
        {
            content1.gameObject.SetActive(true);
            content2.gameObject.SetActive(false);
        }
    }

    public void OnEnable()
    {
        if(isPresetContentBeforeActive)
        {
            return;
        }

        ResetContent();
    }

    private void OnDisable()
    {
        isPresetContentBeforeActive = false;
        // Every disable also puts the SquadFieldContent start mode back to Default.
        SquadFieldContent.StartingMode = SquadFieldContent.StartMode.Default;
    }
}
