/*
 * Row record holding what one shop cell shows for a feed.
 */
using UnityEngine;

public class FeedItemData {

	public FeedType feedType;

	public Texture2D texture;
	public string name;
	public string explanation;
	public int price;

}
