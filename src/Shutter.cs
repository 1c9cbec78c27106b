/*
 * Plays a camera-shutter effect. It clones the prefab eight times in a ring around the screen
 * centre, and each blade rotates 90° and back in an endless ping-pong. Only the first blade
 * reports completion, and the caller's delegate runs on its second report. Start hides the prefab
 * itself so only the clones are visible.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class Shutter : MonoBehaviour {

	public delegate void OnFinishShutterDelegate ();

	private const int SHUTTER_NUM = 8;

	public RawImage shutterPrefab;

	private OnFinishShutterDelegate onFinishShutterDelegate;
	private int animationCompleteCount;

	// Use this for initialization
	void Start () {
		this.shutterPrefab.gameObject.SetActive (false);
	}
	
	public void ShowShutter (OnFinishShutterDelegate onFinishShutterDelegate_) {
		this.onFinishShutterDelegate = onFinishShutterDelegate_;
		this.animationCompleteCount = 0;

		// The radius is half the canvas diagonal. For example, a 600 by 800 canvas gives a
		// diagonal of 1000 and a radius of 500.
		float newX = Utils.CANVAS_HEIGHT * Screen.width / Screen.height;
		Vector2 shutterPos = new Vector2 (newX, Utils.CANVAS_HEIGHT);
		float rShutter = shutterPos.magnitude / 2;

		for (int i = 0; i < Shutter.SHUTTER_NUM; i++) {
			GameObject shutter = GameObject.Instantiate (this.shutterPrefab.gameObject);
			shutter.SetActive (true);
			shutter.transform.SetParent (this.shutterPrefab.transform.parent);
			shutter.transform.SetAsLastSibling ();

			RectTransform rectShutter = shutter.GetComponent<RectTransform> ();
			rectShutter.sizeDelta = this.shutterPrefab.rectTransform.sizeDelta;

			// Integer arithmetic gives exact steps of 45°. The +90 puts blade 0 straight above the
			// centre, and each blade is turned to face outward.
			float angle = 360 * i / Shutter.SHUTTER_NUM;
			float rad = (angle + 90) * Mathf.PI / 180;
			rectShutter.anchoredPosition = new Vector2 (Mathf.Cos (rad), Mathf.Sin (rad)) * rShutter;
			rectShutter.localRotation = Quaternion.Euler (new Vector3 (0, 0, angle - 90));

			// Scales each blade so its height equals the radius.
			float scale = rShutter / rectShutter.sizeDelta.y;
			rectShutter.localScale = new Vector3 (scale, scale, 1);

			Hashtable param = iTween.Hash (
				"z", 90f, 
				"islocal", true,
				"time", 0.25f,
				"easetype", iTween.EaseType.linear,
				"looptype", iTween.LoopType.pingPong
			);
			// All blades share one timing, so a single callback stands for the whole set.
			if (i == 0) {
				param.Add ("oncompletetarget", this.gameObject);
				param.Add ("oncomplete", "OnCompleteShutterAnimation");
			}
			iTween.RotateAdd (shutter, param);
		}
	}

	//-------------------------------------
	private void OnCompleteShutterAnimation () {
		animationCompleteCount++;
		// The delegate runs once per ShowShutter, on the second completion report. The count only
		// grows past 2 after that.
		if (animationCompleteCount == 2) {
			onFinishShutterDelegate ();
		}
	}

}
