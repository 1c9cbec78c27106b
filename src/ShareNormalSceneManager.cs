/*
 * Runs the photo-sharing scene. Start shows captureTexture (or a fallback) behind a white flash
 * that fades out, and offers a comment field. Skip or OK fades the noCaptureGraphicArray graphics
 * out, then sets isWaitingCapture. The next OnPostRender reads the screen, writes a PNG to
 * persistentDataPath, restores those graphics, and shows the save and share buttons with a
 * shrinking preview. Save passes the file to the image plugin. Save and close both clear
 * captureTexture and load 3_game, and both reset result data in result mode.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.IO;
using UnityEngine.SceneManagement;

public class ShareNormalSceneManager : MonoBehaviour {

	public static Texture2D captureTexture;
	/// <summary>
	/// In result mode the comment balloon has no arrow and sits lower, and leaving the scene resets
	/// the result state.
	/// </summary>
	public static bool isResultMode;

	public RawImage captureImage;
	public GochanMessagePanel gochanMessagePanel;
	public GameObject commentFieldBalloon;
	public InputField commentField;
	public GameObject commendFieldArrow;
	public Button closeButton;
	public Button commentSkipButton;
	public Button commentOkButton;

	public Button saveButton;
	public Button shareButton;

	public RawImage rawImageTest;

	private bool isWaitingCapture;

	public RawImage flashRawImage;
	/// <summary>
	/// These graphics are faded out so they are absent from the screenshot. Text elements are
	/// restored to yellow and all others to white.
	/// </summary>
	public Graphic[] noCaptureGraphicArray;

	public GameObject finalCaptureShadow;
	public RectTransform finalCaptureImageSetRectTransform;
	public RawImage finalCaptureImage;

	//------------------------------------------------
	private static string GetTempImagePath () {
		string dataPath = Application.persistentDataPath;

		return dataPath + "/moffunImage.png";
	}

	//-------------------------------------
	void Start () {
		if (ShareNormalSceneManager.captureTexture == null) {
			ShareNormalSceneManager.captureTexture = Resources.Load ("Textures/bg_room_01") as Texture2D;
		}

		this.captureImage.texture = ShareNormalSceneManager.captureTexture;

		this.gochanMessagePanel.gameObject.SetActive (false);

		// OK stays disabled until OnCommentChanged sees a non-empty comment.
		this.commentOkButton.interactable = false;

		this.saveButton.gameObject.SetActive (false);
		this.shareButton.gameObject.SetActive (false);

		this.finalCaptureShadow.SetActive (false);
		this.finalCaptureImageSetRectTransform.gameObject.SetActive (false);

		if (ShareNormalSceneManager.isResultMode) {
			this.commendFieldArrow.SetActive (false);
			this.commentFieldBalloon.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (0, -282);
		}

		this.isWaitingCapture = false;

		this.flashRawImage.gameObject.SetActive (true);

		// 最初のフェード
		iTween.ValueTo (this.gameObject, iTween.Hash (
			"from", 1f,
			"to", 0f,
			"time", 0.5f,
			"onupdatetarget", this.gameObject,
			"onupdate", "OnStartAnimation",
			"oncompletetarget", this.gameObject,
			"oncomplete", "OnCompleteStartAnimation"
		));
	}

	//-------------------------------------
	private void OnStartAnimation (float value) {
		this.flashRawImage.color = new Color (1f, 1f, 1f, value);
	}

	//-------------------------------------
	private void OnCompleteStartAnimation () {
		this.flashRawImage.gameObject.SetActive (false);

		this.StartCoroutine (this.ShowMessage ());
	}

	//-------------------------------------
	private IEnumerator ShowMessage () {
		yield return new WaitForEndOfFrame ();
	}

	//-------------------------------------
	void Update () {

	}

	//---------------------------------------
	public void OnCommentChanged () {
		// Any non-empty text enables OK, including text that is only spaces.
		this.commentOkButton.interactable = this.commentField.text.Length > 0;
	}

	//---------------------------------------
	public void OnClickSkipButton () {
		SoundUtils.PlayButtonSE ();

		this.ShowConfirmScreen (true);
	}

	//---------------------------------------
	public void OnClickOkButton () {
		SoundUtils.PlayButtonSE ();

		this.ShowConfirmScreen (false);
	}

	//---------------------------------------
	private void ShowConfirmScreen (bool isSkip) {
		// The inputs are locked so nothing can restart the fade or capture. The close button is
		// re-enabled once the capture is done.
		this.closeButton.interactable = false;
		this.commentSkipButton.interactable = false;
		this.commentOkButton.interactable = false;
		this.commentField.interactable = false;

		// Skip hides the balloon so the screenshot omits it. OK keeps it, with the typed comment
		// visible.
		this.commentFieldBalloon.SetActive (!isSkip);

		iTween.ValueTo (this.gameObject, iTween.Hash (
			"from", 1f,
			"to", 0f,
			"time", 0.5f,
			"onupdatetarget", this.gameObject,
			"onupdate", "OnCaptureAnimation",
			"oncompletetarget", this.gameObject,
			"oncomplete", "OnCompleteCaptureAnimation"
		));
	}

	//-------------------------------------
	private void OnCaptureAnimation (float value) {
		Color colorWhite = new Color (1f, 1f, 1f, value);
		Color colorYellow = new Color (1f, 1f, 0f, value);

		foreach (Graphic graphic in this.noCaptureGraphicArray) {
			if (graphic is Text) {
				graphic.color = colorYellow;
			}
			else {
				graphic.color = colorWhite;
			}
		}
	}

	//---------------------------------------
	private void OnCompleteCaptureAnimation () {
		// The flag is handled in OnPostRender, after the camera has rendered, so ReadPixels sees
		// the finished frame.
		this.isWaitingCapture = true;	// 次のDraw時にキャプチャするように
	}

	//-------------------------------------
	void OnPostRender () {
		if (this.isWaitingCapture) {
			int screenWidth = Screen.width;
			int screenHeight = Screen.height;

			// Full-screen ARGB32 without mipmaps. Apply uploads the read pixels so the preview can
			// display them.
			Texture2D capture = new Texture2D (screenWidth, screenHeight, TextureFormat.ARGB32, false);
			capture.ReadPixels (new Rect (0, 0, screenWidth, screenHeight), 0, 0);
			capture.Apply ();

			// PNG化
			byte[] pngData = capture.EncodeToPNG ();

			// ファイルを書き込み
			File.WriteAllBytes (GetTempImagePath (), pngData);

			// The flag is cleared at once, so only one frame is captured.
			this.isWaitingCapture = false;

			this.closeButton.interactable = true;

			this.commentSkipButton.gameObject.SetActive (false);
			this.commentOkButton.gameObject.SetActive (false);

			Color colorWhite = new Color (1f, 1f, 1f, 1f);
			Color colorYellow = new Color (1f, 1f, 0f, 1f);

			foreach (Graphic graphic in this.noCaptureGraphicArray) {
				if (graphic is Text) {
					graphic.color = colorYellow;
				}
				else {
					graphic.color = colorWhite;
				}
			}

			this.saveButton.gameObject.SetActive (true);
			this.shareButton.gameObject.SetActive (true);

			this.finalCaptureShadow.SetActive (true);
			this.finalCaptureImageSetRectTransform.gameObject.SetActive (true);
			this.finalCaptureImage.texture = capture;

			// The preview frame is the canvas-sized image plus a 20-unit border on each side. It
			// then shrinks to 0.8 scale over one second.
			Vector2 imageSize = new Vector2 (Utils.CANVAS_HEIGHT * Screen.width / Screen.height, Utils.CANVAS_HEIGHT);
			this.finalCaptureImageSetRectTransform.sizeDelta = imageSize + new Vector2 (40f, 40f);
			this.finalCaptureImageSetRectTransform.localScale = new Vector3 (1f, 1f, 1f);
			iTween.ScaleTo (this.finalCaptureImageSetRectTransform.gameObject, iTween.Hash (
				"x", 0.8f,
				"y", 0.8f,
				"time", 1f,
				"easetype", iTween.EaseType.easeInQuad
			));
		}
	}

	//--------------------------------------------
	public static void ResetResultData () {
		// Clears the static game and character state so the next game starts fresh.
		GameSceneManager.isTitleShown = true;
		CommonData.moffunName = null;
		MoffunDataUtils.ResetData ();
		ResultItemUtils.ResetResultItem ();
	}

	//--------------------------------------------
	public void OnClickSaveButton () {
		SoundUtils.PlayButtonSE ();

		// カメラロールに保存
		ImageHandlerPluginInterface.save (ShareNormalSceneManager.GetTempImagePath ());

		if (ShareNormalSceneManager.isResultMode) {
			ShareNormalSceneManager.ResetResultData ();
		}
		else {
			GameSceneManager.isCaptureSaved = true;
		}

		// Clearing the texture makes the next visit fall back to the default background unless a
		// new capture is set.
		ShareNormalSceneManager.captureTexture = null;
		SceneManager.LoadScene ("3_game");
	}

	//--------------------------------------------
	public void OnClickShareButton () {
		SoundUtils.PlayButtonSE ();

		// Shares the captured file together with a fixed hashtag text.
		ImageHandlerPluginInterface.share (ShareNormalSceneManager.GetTempImagePath (), "#思春期ウサギ ");
	}

	//--------------------------------------------
	public void OnClickCloseButton () {
		SoundUtils.PlayButtonSE ();

		if (ShareNormalSceneManager.isResultMode) {
			ShareNormalSceneManager.ResetResultData ();
		}

		ShareNormalSceneManager.captureTexture = null;
		SceneManager.LoadScene ("3_game");
	}

}
