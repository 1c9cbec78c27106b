/*
 * Shows a dish with feed, fades both in, drops the feed into place with a bounce, then reports
 * readiness through a delegate. SetOnFeedReadyDelegate must be called before Show completes, since
 * OnCompleteShow invokes the delegate directly. Hide fades the dish out and deactivates both
 * images afterwards, shrinking the feed only when it went uneaten.
 */
using UnityEngine;
using UnityEngine.UI;

public class FeedDish : MonoBehaviour {

	public RawImage feedDishRawImage;
	public Image feedImage;

	private Sprite[] feedSpriteArray;

	public bool isShown;
	/// <summary>
	/// Becomes true only when the drop animation ends; Hide does not reset it.
	/// </summary>
	public bool isFeedExists;

	public FeedType feedType;

	public delegate void OnFeedReadyDelegate ();
	private OnFeedReadyDelegate onFeedReadyDelegate;

	// Use this for initialization
	private void Start () {

	}
	
	// Update is called once per frame
	private void Update () {
	
	}

	public void SetActive (bool isActive){
		feedDishRawImage.gameObject.SetActive(isActive);
		feedImage.gameObject.SetActive(isActive);
	}

	public void SetOnFeedReadyDelegate (OnFeedReadyDelegate _delegate){
		onFeedReadyDelegate = _delegate;
	}

	public float GetFeedPosition () {
		return feedImage.rectTransform.anchoredPosition.y;
	}

	/// <summary>
	/// ごはんびつを表示する
	/// </summary>
	public void Show (FeedType _feedType) {

		SetActive(true);

		feedType = _feedType;

		isShown = true;

		feedSpriteArray = FeedDataUtils.GetFeedSpriteArray (feedType);
		SetFeedSprite (0);
		
		// The size is fixed first because the rest position below is derived from sizeDelta.y and
		// pivot.y.
		feedImage.rectTransform.sizeDelta = new Vector2(200f,100f);

		//アニメーション
		iTween.Stop (feedImage.gameObject);
		feedImage.rectTransform.localScale = new Vector3 (1f, 1f, 1f);

		feedDishRawImage.color = new Color(1f,1f,1f,0f);
		iTween.ValueTo (feedDishRawImage.gameObject, iTween.Hash ("from", 0f, "to", 1f, "time", 0.5f, "delay", 0.5f,"onupdatetarget", feedDishRawImage.gameObject, "onupdate", "OnFadeAnimation"));

		feedImage.color = new Color (1f, 1f, 1f, 0f);
		iTween.ValueTo (feedImage.gameObject, iTween.Hash ("from", 0f, "to", 1f, "time", 0.5f, "delay", 0.9f, "onupdatetarget", feedImage.gameObject, "onupdate", "OnFadeAnimation"));

		// With height 100 and a pivot y of 0.5, feedPositionY is 37 + 50 = 87, so the feed is
		// placed at anchored y 147 before it drops.
		float feedPositionY = 37f;
		feedPositionY += feedImage.rectTransform.sizeDelta.y * feedImage.rectTransform.pivot.y;

		feedImage.rectTransform.anchoredPosition = new Vector2 (0f, feedPositionY + 60f);

		// The drop runs in local coordinates, starts at 0.9s together with the feed's fade-in, and
		// its oncomplete on this object sets isFeedExists and fires the ready delegate.
		iTween.MoveTo (feedImage.gameObject, iTween.Hash ("y", feedPositionY - 568f, "islocal", true, "time", 1f, "delay", 0.9f, "easetype", iTween.EaseType.easeOutBounce, "oncompletetarget", gameObject, "oncomplete", "OnCompleteShow"));

	}

	private void OnCompleteShow () {
		isFeedExists = true;

		onFeedReadyDelegate.Invoke();
	}

	/// <summary>
	/// The index must lie within the array loaded in Show, so Show has to run first.
	/// </summary>
	public void SetFeedSprite (int index){
		feedImage.sprite = feedSpriteArray[index];
	}

	/// <summary>
	/// ごはんを消す
	/// </summary>
	public void Hide(bool isNoEat){
		isShown = false;

		//アニメーション
		if (isNoEat) {
			// Only uneaten feed shrinks; otherwise the feed image stays as it is until the dish
			// fade ends and both images are deactivated.
			iTween.ScaleTo (feedImage.gameObject, iTween.Hash ("x", 0f, "y", 0f, "islocal", true, "time", 1.5f));

		}

		iTween.ValueTo (feedDishRawImage.gameObject, iTween.Hash ("from", 1f, "to", 0f, "time", 0.5f, "delay", 0.5f, "onupdatetarget", feedDishRawImage.gameObject, "onupdate", "OnFadeAnimation", "oncompletetarget", gameObject, "oncomplete", "OnCompleteHide"));
	}

	private void OnCompleteHide() {
		SetActive (false);
	}
}
