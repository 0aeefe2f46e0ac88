/*
 * Base for tutorial screens: the next button fires the animator's Next trigger. On disable, the
 * trigger is cleared and the animator is rebound if it is not initialized.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialBase : MonoBehaviour {

    [SerializeField]
    Button nextButton;

    [SerializeField]
    Animator animator;

    // Use this for initialization
    void Start () {
        nextButton.onClick.AddListener(() => {
            animator.SetTrigger("Next");
        });
    }
    void OnDisable()
    {
        // Clearing the trigger keeps a pending Next from advancing the animation when the object
        // is enabled again.
        animator.ResetTrigger("Next");
        if (!animator.isInitialized)
        {
            animator.Rebind();
        }
    }
    public void SetTutorialDisable()
    {
        gameObject.SetActive(false);
        Destroy(gameObject);
    }
	
	// Update is called once per frame
	void Update () {
		
	}
}
