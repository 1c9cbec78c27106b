/*
 * Drives the QR scan scene. Start clears readCode, shows captureTexture (or a fallback room
 * texture) as the background, hides the message panel, and opens the native reader with this
 * object as its callback target. A read code arrives through OnQrCodeRead, is stored in the static
 * readCode, and the 3_game scene is loaded. The close button loads the same scene with readCode
 * still null, so the next scene can tell a scan from a cancel.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class QrSceneManager : MonoBehaviour {

	public static Texture2D captureTexture;
	public static string readCode;

	public RawImage bgRawImage;
	public GochanMessagePanel gochanMessagePanel;

	//------------------------------------------------
	private static string GetTempImagePath () {
		string dataPath = Application.persistentDataPath;

		return dataPath + "/captureTemp.png";
	}

	//-------------------------------------
	void Start () {
		QrSceneManager.readCode = null;

		if (QrSceneManager.captureTexture == null) {
			QrSceneManager.captureTexture = Resources.Load ("Textures/bg_room_01") as Texture2D;
		}

		this.bgRawImage.texture = QrSceneManager.captureTexture;

		this.gochanMessagePanel.gameObject.SetActive (false);

		QRCodeReaderPluginInterface.showReader (this.gameObject);
	}

	//-------------------------------------
	void OnApplicationPause (bool pauseStatus) {
	}

	//-------------------------------------
	public void ShowGochanMessage (string message, int positionY, bool isNotToHide = false) {
		this.gochanMessagePanel.ShowGochanMessage (message, positionY, isNotToHide);
	}

	//-------------------------------------
	public void OnCloseButtonClicked () {
		SoundUtils.PlayButtonSE ();

		SceneManager.LoadScene ("3_game");
	}

	//-------------------------------------
	public void OnQrCodeRead (string code) {
		Utils.Log ("OnQrCodeRead code = " + code);
		// readCode is static so it survives the scene load that follows.
		QrSceneManager.readCode = code;

		SceneManager.LoadScene ("3_game");
	}

}
