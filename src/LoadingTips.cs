using UnityEngine;
using System.Collections;

/// <summary>
/// Displays some tips for the user when the body is shown.
/// </summary>
public class LoadingTips : MonoBehaviour 
{
	/// <summary>
	/// The different tips that will be shown.
	/// </summary>
	public RectTransform[] tipPrefabs;

	/// <summary>
	/// Where the tips with be displayed.
	/// </summary>
	public RectTransform tipsParent;

	/// <summary>
	/// How long each tip will be shown for.
	/// </summary>
	public float tipsDisplayDuration = 3.0f;

	/// <summary>
	/// How long to wait before showing the first tip.
	/// </summary>
	public float delayBeforeFirstTip = 0.3f;
	
	public bool isAnim = false;

	/// <summary>
	/// Stores a reference to the tip that is currently displayed.
	/// </summary>
	RectTransform currentTip;

	/// <summary>
	/// Used to decide when to show the next tip.
	/// </summary>
	float nextTipDelay = 0.0f;

	/// <summary>
	/// Keeps track of how long it has been since each tip was shown, so it can show the most old one first.
	/// </summary>
	float[] secondsSinceLastShown = null;



	/// <summary>
	/// With no prefabs, secondsSinceLastShown stays null. Update checks tipPrefabs first, so the
	/// null array is never touched.
	/// </summary>
	void Start() 
	{
		nextTipDelay = delayBeforeFirstTip;

		if(tipPrefabs.Length > 0) 
			secondsSinceLastShown = new float[tipPrefabs.Length];
		else
			return;

	    // Random starting ages in the range 0 to 1 make the first tip a random one instead of
	    // always index 0.
	    for(int i = 0; i < secondsSinceLastShown.Length; i++) 
			secondsSinceLastShown[i] = Random.Range(0.0f, 1.0f);
	}



	void Update() 
	{
		if(tipPrefabs == null || tipPrefabs.Length < 1) 
			return;

	    // Update the recently shown timer.
	    for(int i = 0; i < secondsSinceLastShown.Length; i++) 
			secondsSinceLastShown[i] += Time.deltaTime;

	    // When the time elapses, spawn a new tip.
	    nextTipDelay -= Time.deltaTime;
	    // Adding the duration, instead of resetting the delay, keeps the rhythm steady even when a
	    // frame overshoots the deadline.
	    if(nextTipDelay > 0.0f) 
			return;

	    StartCoroutine(SpawnNewTip());

	    nextTipDelay += tipsDisplayDuration;
	}



	IEnumerator SpawnNewTip() 
	{
	    // Anim for hiding last Tip.
	    if (currentTip) {
            // With an Animator, the old tip plays "hide" and is destroyed 1 second later so the
            // animation can finish; without one, it is removed right away.
            if (currentTip.GetComponentInChildren<Animator>() != null) {
                currentTip.GetComponentInChildren<Animator>().SetTrigger("hide");
                GameObject.Destroy(currentTip.gameObject, 1.0f);
            } else {
                GameObject.Destroy(currentTip.gameObject);
            }

			// Wait for destroy.
			if(isAnim){

				// When isAnim is set, the new tip waits so it does not overlap the outgoing one.
				yield return new WaitForSeconds(0.3f);
			}

	    }

		// Create a new tip.
	    RectTransform newTip = Instantiate(GetNextTip(), tipsParent, false);

        if (newTip.GetComponentInChildren<Animator>() != null) {
            newTip.GetComponentInChildren<Animator>().SetTrigger("show");
        }

		// Store a reference to the new tip.
	    currentTip = newTip;
	}



	/// <summary>
	/// This picks the tip with the largest age and resets it to 0, so tips cycle from least to most
	/// recently shown.
	/// </summary>
	RectTransform GetNextTip() 
	{
	    // Select the tip that was shown least recently.
	    int longestAgoIndex = 0;
	    float longestAgoSeconds = 0;
	    for(int i = 0; i < secondsSinceLastShown.Length; i++) 
		{
	      // Because equal ages are not skipped, a tie goes to the higher index.
	      if(secondsSinceLastShown[i] < longestAgoSeconds) 
				continue;

	      longestAgoSeconds = secondsSinceLastShown[i];
	      longestAgoIndex = i;
	    }

	    // Flag the tip that was selected as having just been shown.
	    secondsSinceLastShown[longestAgoIndex] = 0f;

	    return tipPrefabs[longestAgoIndex];
	}
}
