/*
 * Builds the shop's feed rows once from FeedDataUtils and refreshes the table on every LoadData
 * call.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

[RequireComponent(typeof(ScrollRect))]
public class FeedItemTableViewController : TableViewController<FeedItemData> {

	private bool isInitialized;

	public void LoadData () {

		// The list is built only on the first call; later calls reuse it and just call
		// UpdateContents.
		if (!isInitialized) {

			tableData = new List<FeedItemData> ();

			for (int i = 0; i < FeedDataUtils.FEED_NUM; ++i) {

				FeedType feedType = (FeedType)i;


				FeedItemData feedItemData = new FeedItemData ();

				feedItemData.feedType = feedType;
				feedItemData.texture = FeedDataUtils.GetFeedTexture (feedType);
				feedItemData.name = FeedDataUtils.GetFeedName (feedType);
				feedItemData.explanation = FeedDataUtils.GetFeedExplanation (feedType);
				feedItemData.price = FeedDataUtils.GetFeedPrice (feedType);

				tableData.Add (feedItemData);
			
			}

			isInitialized = true;

		}

		UpdateContents ();
	}

	/// <summary>
	/// Every row uses the same fixed height of 180.
	/// </summary>
	protected override float CellHeightAtIndex (int index)
	{
		return 180f;
	}
}
