/*
 * Shows an icon that fades in over half a second while tilting between −20° and 0° every half
 * second. After four tilt steps it fades out and deactivates itself. Start hides it, and each
 * ShowShakeIcon call restarts both the fade and the shake.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class ShakeIcon : MonoBehaviour {

	private const float SHAKE_ANGLE = -20f;

	public RawImage rawImage;

	private int shakeAnimationCount;

	//-------------------------------------
	void Start () {
		// Replaces any inspector value with the RawImage on this object.
		this.rawImage = this.GetComponent<RawImage> ();
		this.gameObject.SetActive (false);
	}

	//-------------------------------------
	public void ShowShakeIcon () {
		this.gameObject.SetActive (true);

		this.rawImage.color = new Color (1f, 1f, 1f, 0f);
		// Stopping tweens here stops an earlier fade-out, so its OnCompleteHide cannot deactivate
		// the icon mid-show.
		iTween.Stop (this.gameObject);
		iTween.ValueTo (this.gameObject, iTween.Hash (
			"from", 0f,
			"to", 1f,
			"time", 0.5f,
			"onupdatetarget", this.gameObject,
			"onupdate", "OnFadeAnimation"
		));

		// A running shake is stopped so the count starts again for this one.
		this.StopAllCoroutines ();
		this.shakeAnimationCount = 0;
		// Steps run at 0.5 s (−20°), 1.0 s (0°), 1.5 s (−20°) and 2.0 s (0°), then the icon hides,
		// so it always ends upright.
		this.StartCoroutine (this.SetAngle (true));
	}

	//-------------------------------------
	private void OnFadeAnimation (float value) {
		this.rawImage.color = new Color (1f, 1f, 1f, value);
	}

	//-------------------------------------
	private IEnumerator SetAngle (bool isShakeAngle) {
		yield return new WaitForSeconds (0.5f);

		this.rawImage.rectTransform.localRotation = Quaternion.Euler (new Vector3 (0, 0, isShakeAngle ? ShakeIcon.SHAKE_ANGLE : 0));
		shakeAnimationCount++;
		if (shakeAnimationCount >= 4) {
			this.HideShakeIcon ();
		}
		else {
			this.StartCoroutine (this.SetAngle (!isShakeAngle));
		}
	}

	//-------------------------------------
	public void HideShakeIcon () {
		iTween.Stop (this.gameObject);
		iTween.ValueTo (this.gameObject, iTween.Hash (
			"from", 1f,
			"to", 0f,
			"time", 0.5f,
			"onupdatetarget", this.gameObject,
			"onupdate", "OnFadeAnimation",
			"oncompletetarget", this.gameObject,
			"oncomplete", "OnCompleteHide"
		));
	}

	//-------------------------------------
	private void OnCompleteHide () {
		this.gameObject.SetActive (false);
	}

}
