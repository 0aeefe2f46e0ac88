/*
 * Rebuilds the cup news feed: destroys the existing rows under container, shows the no-feed group
 * only for an empty list, and adds one NewsFeedNode per entry.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class NewsFeedContent : MonoBehaviour
{
	[SerializeField]
	private NewsFeedNode newsFeedNode;

	[SerializeField]
	private Transform container;

	[SerializeField]
	private RectTransform noFeedGroup;

	[SerializeField]
	private TextMeshProUGUI noFeedText;

	private void Start()
	{
		noFeedText.text = Singleton<LocalizationManager>.Instance.GetText(LocalizationKeys.Feed.cup_no_live_feed);
	}

	public void LoadData(List<CupFeedEntry> feedEntries)
	{
		// Destroy is deferred to the end of the frame, so the old rows still exist alongside the
		// new ones until then.
		foreach (Transform item in container)
		{
			Object.Destroy(item.gameObject);
		}
		noFeedGroup.gameObject.SetActive(feedEntries.Count == 0);
		for (int i = 0; i < feedEntries.Count; i++)
		{
			Object.Instantiate(newsFeedNode, container).SetData(feedEntries[i]);
		}
	}
}
