/*
 * Plain data holder that pairs a friend index with a count and has no behaviour.
 */
using UnityEngine;

public class FriendGettingInfo {
	public int friendIndex;
	public int gettingCount;
}
