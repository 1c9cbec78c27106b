/*
 * Adds coins to the stored total at once, then animates one clone of this icon per coin, flying
 * from above the character to a fixed spot near the top right of the canvas. Each clone fades in,
 * jumps out in a random direction and falls back to its own centre while it travels. On arrival a
 * clone updates the money text, plays the coin counter animation and destroys itself. Clones are
 * staggered by 0.05 seconds, and each carries a negative offset so that the shown total counts up
 * one coin at a time.
 */
using UnityEngine;
using UnityEngine.UI;

public class GottenMoneyIcon : MonoBehaviour {
	
	public RawImage iconRawImage;
	
	public Image moneyIconImage;
	
	public Text moneyText;

	public Image moneyIcon;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	/// <summary>
	/// Called on the template icon. The template itself is not moved; clones are placed beside it
	/// in the hierarchy. A zero or negative amount makes no clones but still changes the total.
	/// </summary>
	public void GetMoney (int amount, MoffunImage moffunImage) {
		
		// set value
		CommonData.money += amount;
		
		// Canvas size in canvas units: the height is fixed at Utils.CANVAS_HEIGHT and the width is
		// scaled by the screen aspect ratio.
		Vector2 baseSize = new Vector2(Screen.width * Utils.CANVAS_HEIGHT / Screen.height, Utils.CANVAS_HEIGHT);
		
		for (int i = 0; i < amount; i++) {
			
			GameObject iconObject = Instantiate(this.gameObject);
			iconObject.SetActive(true);
			GottenMoneyIcon gottenMoneyIcon = iconObject.GetComponent<GottenMoneyIcon>();
			
			gottenMoneyIcon.transform.SetParent(this.transform.parent);
			gottenMoneyIcon.transform.SetSiblingIndex(this.transform.GetSiblingIndex());

			RectTransform baseRect = GetComponent<RectTransform>();
			RectTransform iconRect = gottenMoneyIcon.GetComponent<RectTransform>();
			iconRect.sizeDelta = baseRect.sizeDelta;
			iconRect.localScale = baseRect.localScale;
			// The start point sits above the character's anchor by a third of its displayed
			// height.
			iconRect.anchoredPosition = moffunImage.rectTransform.anchoredPosition + new Vector2(0.0f, moffunImage.rectTransform.sizeDelta.y * moffunImage.rectTransform.localScale.y / 3.0f);
			
			RawImage iconImage = gottenMoneyIcon.iconRawImage;

			float delay = i * 0.05f;
			
			// fade in
			iconImage.color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
			iTween.ValueTo(iconImage.gameObject, iTween.Hash(
				"from", 0.0f,
				"to", 1.0f,
				"time", 0.5f,
				"delay", delay,
				"easetype", iTween.EaseType.easeInCirc,
				"onupdatetarget", iconImage.gameObject,
				"onupdate", "OnFadeAnimation"
				));
			
			// The completion parameter -amount+i+1 is how far the shown total lags behind. For
			// amount 3 the clones pass -2, -1 and 0, so the last arrival shows the full total.
			iTween.MoveTo(iconObject, iTween.Hash(
				"x", baseSize.x / 2.0f - 15.0f - 210.0f + 29.0f,
				"y", baseSize.y / 2.0f - 128.0f - 20.0f,
				"islocal", true,
				"time", 1.0f,
				"delay", delay,
				"easetype", iTween.EaseType.easeOutQuad,
				"oncompletetarget", iconObject,
				"oncompleteparams", -amount + i + 1,
				"oncomplete", "OnCompleteAnimation"
				));
			
			// The inner image jumps 150 units out at a random angle. OnCompleteIconJumpUpAnimation
			// then pulls it back to zero so it rejoins the moving clone.
			float theta = Random.value * 2.0f * Mathf.PI;
			iTween.MoveTo(iconImage.gameObject, iTween.Hash(
				"x", 150.0f * Mathf.Cos(theta),
				"y", 150.0f * Mathf.Sin(theta),
				"islocal", true,
				"time", 0.5f,
				"delay", delay,
				"easetype", iTween.EaseType.easeOutExpo,
				"oncompletetarget", iconObject,
				"oncomplete", "OnCompleteIconJumpUpAnimation"
				));
		}
	}

	private void OnCompleteIconJumpUpAnimation () {
		iTween.MoveTo(iconRawImage.gameObject, iTween.Hash(
			"x", 0,
			"y", 0,
			"islocal", true,
			"time", 0.5f,
			"easetype", iTween.EaseType.easeInExpo
		));
	}

	/// <summary>
	/// The text shows CommonData.money plus the negative offset, because money was already raised
	/// by the full amount before the animation started.
	/// </summary>
	private void OnCompleteAnimation (int moneyDiff) {
		
		// set text
		moneyText.text = "" + (CommonData.money + moneyDiff);
		
		// money icon animation
		Animator animator = moneyIcon.GetComponent<Animator>();
		animator.SetBool("startAnimation", true);
		animator.Play("eff_vcoin_move", 0, 0.0f);
		
		// destroy
		Destroy(this.gameObject);
	}
}
