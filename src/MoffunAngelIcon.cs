/*
 * Plays a change in which the character's picture is copied into this object, its graphics fade
 * out while a result item image fades in, and a callback receives that image at the end.
 * RunAnimation must come first: it collects the character's Image and RawImage children into
 * fadeOutGraphics and destroys the MoffunImage component. OnCompleteAngelAnimation then removes
 * the Animator, places the result above the character, shows smoke and runs a three-second fade.
 * When the fade completes, sparkle particles appear and the delegate is invoked.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class MoffunAngelIcon : MonoBehaviour {

	public MoffunImage moffunImage;

	public RawImage resultMoffunRawImage;

	public GameObject smokeParticle;

	public RawImage resultRawImage;

	public GameObject kirakiraParticle;

	private OnCompleteResultItemShownDelegate onCompleteResultItemShownDelegate;

	private List<Graphic> fadeOutGraphics;

	public void SetOnCompleteResultItemShownDelegate (OnCompleteResultItemShownDelegate _delegate) {
		this.onCompleteResultItemShownDelegate = _delegate;
	} 

	public void RunAnimation () {

		gameObject.SetActive(true);

		smokeParticle.SetActive(false);

		this.resultMoffunRawImage.texture = this.moffunImage.mainTexture;
		this.resultMoffunRawImage.gameObject.SetActive(true);

		// The result starts fully transparent; OnFadeAnimation raises its alpha as the other
		// graphics fade.
		this.resultRawImage.color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
		this.resultRawImage.texture = ResultItemUtils.GetResultItemTexture2D();

		// The graphics are gathered here, before the MoffunImage component is destroyed, and are
		// faded later.
		fadeOutGraphics = new List<Graphic>();
		fadeOutGraphics.AddRange(moffunImage.GetComponentsInChildren<Image>());
		fadeOutGraphics.AddRange(moffunImage.GetComponentsInChildren<RawImage>());
		Destroy(moffunImage);
	}

	public void OnCompleteAngelAnimation () {

		// remove animator
		Destroy(GetComponent<Animator>());



		// resultRect を少し上に移動
		float absSize = moffunImage.rectTransform.sizeDelta.y * moffunImage.rectTransform.localScale.y;
		// The result is raised above the character's anchor by half of its displayed height.
		this.resultRawImage.rectTransform.anchoredPosition = moffunImage.rectTransform.anchoredPosition + new Vector2(0.0f, absSize / 2.0f);

		smokeParticle.SetActive(true);


		iTween.ValueTo(gameObject, iTween.Hash(
			"from", 1.0f,
			"to", 0.0f,
			"time", 3.0f,
			"easetype", iTween.EaseType.easeInCirc,
			"onupdatetarget", gameObject,
			"onupdate", "OnFadeAnimation",
			"oncompletetarget", gameObject,
			"oncomplete", "OnCompleteFadeAnimation"
		));
	}

	/// <summary>
	/// value runs from 1 to 0. Each collected graphic takes it as alpha and the result image takes
	/// 1 - value, so at 0.3 the character is 30% opaque and the result 70%.
	/// </summary>
	private void OnFadeAnimation (float value) {
		foreach (Graphic graphic in fadeOutGraphics) {
			graphic.color = new Color(graphic.color.r, graphic.color.g, graphic.color.b, value);
		}
		this.resultRawImage.color = new Color(this.resultRawImage.color.r, this.resultRawImage.color.g, this.resultRawImage.color.b, (1.0f - value));
	}

	private void OnCompleteFadeAnimation () {
		kirakiraParticle.SetActive(true);
		this.onCompleteResultItemShownDelegate(this.resultRawImage);
	}

	public delegate void OnCompleteResultItemShownDelegate (RawImage resultRawImage);
}
