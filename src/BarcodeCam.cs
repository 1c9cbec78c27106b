/*
 * Shows the device camera in a UI Image and scans its frames for QR codes with ZXing. Start
 * creates the camera texture at a requested 640x480, starts playback and launches the decode
 * coroutine. Update copies a frame into pixels, and the coroutine decodes it every 0.2 seconds and
 * then clears it. On a successful read the object destroys itself and sends the text to
 * callbackObject's OnQrCodeRead.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BarcodeCam : MonoBehaviour
{
	WebCamTexture camTexture;
	Color32[] pixels;
	int W, H;
	Rect screenRect;
	public GameObject callbackObject;

	void OnEnable()
	{
		// The size read here may be a placeholder until the first frame; Update reads it with each frame.
		if(camTexture != null) {
			camTexture.Play();
			W = camTexture.width;
			H = camTexture.height;
		}
	}

	void OnDisable()
	{
		if(camTexture != null) {
			camTexture.Pause();
		}
	}

	void OnDestroy() {
		if(camTexture != null) {
			camTexture.Stop();
		}
	}

	bool isQuit = false;
	void OnApplicationQuit() {
		Utils.Log("OnApplicationQuit");
		isQuit = true;
	}

	void Start()
	{
		isQuit = false;
		screenRect = new Rect(0, 0, Screen.width, Screen.height);
		if(WebCamTexture.devices.Length > 0) {
			camTexture = new WebCamTexture();
			camTexture.requestedHeight = 480;
			camTexture.requestedWidth = 640;
			image.material.mainTexture = camTexture;
			OnEnable();
			DecodeQR();
		}
	}

	void Update()
	{
		// pixels is a handoff: Update refills it only after the coroutine has set it back to null,
		// so each decode attempt copies at most one frame.
		if(pixels == null && camTexture != null) {
			pixels = camTexture.GetPixels32();
			W = camTexture.width;
			H = camTexture.height;
		}
	}

	public UnityEngine.UI.Image image;

	void DecodeQR() {
		StartCoroutine(DecodeQRCoroutine());
	}

	private IEnumerator DecodeQRCoroutine () {
		var barcodeReader = new ZXing.BarcodeReader();
		barcodeReader.AutoRotate = true;
		barcodeReader.Options.TryHarder = false;
		barcodeReader.TryInverted = true;
		List<ZXing.BarcodeFormat> formatList = new List<ZXing.BarcodeFormat> ();
		formatList.Add (ZXing.BarcodeFormat.QR_CODE);
		barcodeReader.Options.PossibleFormats = formatList;

		// Polls every 0.2 seconds until OnApplicationQuit sets isQuit.
		while (true) {
			if(isQuit) break;
			try {
				// decode the current frame
				var result = barcodeReader.Decode(pixels, W,H);
				if (result != null) {
					Utils.Log ("QR read : " + result.Text);
					// Destroy takes effect at the end of the frame, so the SendMessage below still
					// runs.
					Destroy (this.gameObject);
					this.callbackObject.SendMessage ("OnQrCodeRead", result.Text);
				}
				pixels = null;
			}
			catch(UnityException exp){
				Utils.Log("exp.Message = " + exp.Message + ", exp = " + exp);
			}
			catch{
				Utils.Log("some exception");
			}
			yield return new WaitForSeconds(0.2f);
		}
	}
}
