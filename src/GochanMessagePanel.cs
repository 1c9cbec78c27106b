/*
 * Shows a character image and a speech bubble for one or more messages. It drives a single iTween
 * value upward and maps it onto scales in OnAnimation: the image grows, the bubble widens, the
 * message holds for three seconds, the bubble shrinks, then the image shrinks. For a list, each
 * completion drops the shown message and restarts the value just after the image phase, so the
 * image stays up while the bubble closes and reopens with the next text. The last message runs the
 * whole timeline and deactivates the panel. The not-hide mode stops at the end of the hold phase
 * and pins both scales at full size.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class GochanMessagePanel : MonoBehaviour {
	
	private const float GOCHAN_ANIMATION_TIME = 0.25f;
	private const float MESSAGE_ANIMATION_TIME = 0.25f;
	private const float MESSAGE_TIME = 3.0f;
	
	public GameObject gochanMessage_GochanImage;
	public GameObject gochanMessage_MessageBg;
	public Text gochanMessage_MessageText;
	private RectTransform gochanRectTransform;
	private RectTransform messageRectTransform;
	
	void Start () {
		
	}
	
	void Update () {
		
	}
	
	/// <summary>
	/// Wraps the single message in a list so that both overloads share one path.
	/// </summary>
	public void ShowGochanMessage (string message, int positionY, bool isNotToHide = false) {
		
		List<string> messageList = new List<string>();
		messageList.Add(message);
		
		ShowGochanMessage(messageList, positionY, isNotToHide);	
	}
	
	/// <summary>
	/// messageList must not be empty. The list is handed to the completion handler and shrunk in
	/// place there, so the caller's list is used up.
	/// </summary>
	public void ShowGochanMessage (List<string> messageList, int positionY, bool isNotToHide = false) {
		
		gameObject.SetActive(true);
		
		this.gochanRectTransform = gochanMessage_GochanImage.GetComponent<RectTransform>();
		this.messageRectTransform = gochanMessage_MessageBg.GetComponent<RectTransform>();
		
		this.gochanMessage_MessageText.text = messageList[0];
		
		// Removing any running tween first keeps an earlier callback chain from firing into the
		// new message.
		iTween tween = GetComponent<iTween> ();
		if (tween) {
			Destroy (tween);
		}
		
		RectTransform myRect = GetComponent<RectTransform>();
		myRect.anchoredPosition = new Vector2(myRect.anchoredPosition.x, positionY);
		
		// The bubble starts collapsed only horizontally (x scale 0, y scale 1), so it opens
		// sideways.
		this.gochanRectTransform.localScale = new Vector3(0.0f, 0.0f, 1.0f);
		this.messageRectTransform.localScale = new Vector3(0.0f, 1.0f, 1.0f);
		
		// The end value sets how far through OnAnimation's phases the tween runs. With 0.25s
		// phases and a 3s hold, 3.5 stops at full display, 3.75 ends once the bubble has closed,
		// and 4.0 ends after the image has shrunk too.
		float toValue;
		if (isNotToHide) {
			toValue = GOCHAN_ANIMATION_TIME + MESSAGE_ANIMATION_TIME + MESSAGE_TIME;
		} else {
			if (messageList.Count > 1) {
				toValue = GOCHAN_ANIMATION_TIME + MESSAGE_ANIMATION_TIME * 2.0f + MESSAGE_TIME;
			} else {
				toValue = GOCHAN_ANIMATION_TIME * 2.0f + MESSAGE_ANIMATION_TIME * 2.0f + MESSAGE_TIME;
			}
		}
		
		// The time equals the range, so the value rises by one unit per second and lines up
		// directly with the phase constants in seconds.
		Hashtable animationHashTable = iTween.Hash (
			"from", 0.0f,
			"to", toValue,
			"time", toValue,
			"onupdate", "OnAnimation"
		);
		if (isNotToHide) {
			animationHashTable.Add("oncomplete", "OnCompleteAnimationNotHide");
		} else if (messageList.Count > 1) {
			animationHashTable.Add("oncompleteparams", messageList);
			animationHashTable.Add("oncomplete", "OnCompleteMultipleMessageAnimation");
		} else {
			animationHashTable.Add("oncomplete", "OnCompleteAnimation");
		}
		
		iTween.ValueTo (gameObject, animationHashTable);
	}
	
	/// <summary>
	/// Stops the timeline wherever it is and leaves the current scales as they are.
	/// </summary>
	public void StopAnimation () {
		iTween tween = GetComponent<iTween> ();
		Destroy (tween);
	}
	
	/// <summary>
	/// value is seconds into the timeline. For example, 0.1 gives image scale 0.4 and bubble 0;
	/// 0.375 gives image 1 and bubble 0.5; 3.875 gives image 0.5 with the bubble already closed.
	/// </summary>
	private void OnAnimation (float value) {
		
		float gochanScale;
		float messageScale;
		if (value < GOCHAN_ANIMATION_TIME) {
			// gochan scale up
			gochanScale = value / GOCHAN_ANIMATION_TIME;
			messageScale = 0.0f;
		} else if (value < GOCHAN_ANIMATION_TIME + MESSAGE_ANIMATION_TIME) {
			// bg scale up
			gochanScale = 1.0f;
			messageScale = (value - GOCHAN_ANIMATION_TIME) / MESSAGE_ANIMATION_TIME;
		} else if (value < GOCHAN_ANIMATION_TIME + MESSAGE_ANIMATION_TIME + MESSAGE_TIME) {
			// message
			gochanScale = 1.0f;
			messageScale = 1.0f;
		} else if (value < GOCHAN_ANIMATION_TIME + MESSAGE_ANIMATION_TIME * 2 + MESSAGE_TIME) {
			// bg scale down
			gochanScale = 1.0f;
			messageScale = (GOCHAN_ANIMATION_TIME + MESSAGE_ANIMATION_TIME * 2 + MESSAGE_TIME - value) / MESSAGE_ANIMATION_TIME;
		} else {
			// gochan scale down
			gochanScale = (GOCHAN_ANIMATION_TIME * 2 + MESSAGE_ANIMATION_TIME * 2 + MESSAGE_TIME - value) / GOCHAN_ANIMATION_TIME;
			messageScale = 0.0f;
		}
		
		this.gochanRectTransform.localScale = new Vector3(gochanScale, gochanScale, 1.0f);
		this.messageRectTransform.localScale = new Vector3(messageScale, 1.0f, 1.0f);
		
	}
	
	public void OnCompleteAnimation () {
		gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Starting at GOCHAN_ANIMATION_TIME skips the image's grow-in, and the time is the range minus
	/// that offset to keep one unit per second. For example, with two messages left it runs from
	/// 0.25 to 3.75 over 3.5s.
	/// </summary>
	public void OnCompleteMultipleMessageAnimation (List<string> messageList) {
		
		messageList.RemoveAt(0);
		this.gochanMessage_MessageText.text = messageList[0];
		
		iTween tween = GetComponent<iTween> ();
		if (tween) {
			Destroy (tween);
		}
		
		float toValue;
		
		if (messageList.Count > 1) {
			toValue = GOCHAN_ANIMATION_TIME + MESSAGE_ANIMATION_TIME * 2.0f + MESSAGE_TIME;
		} else {
			toValue = GOCHAN_ANIMATION_TIME * 2.0f + MESSAGE_ANIMATION_TIME * 2.0f + MESSAGE_TIME;
		}
		
		Hashtable animationHashTable = iTween.Hash (
			"from", GOCHAN_ANIMATION_TIME,
			"to", toValue,
			"time", (toValue - GOCHAN_ANIMATION_TIME),
			"onupdate", "OnAnimation"
		);
		if (messageList.Count > 1) {
			animationHashTable.Add("oncompleteparams", messageList);
			animationHashTable.Add("oncomplete", "OnCompleteMultipleMessageAnimation");
		} else {
			animationHashTable.Add("oncomplete", "OnCompleteAnimation");
		}
		
		iTween.ValueTo (gameObject, animationHashTable);
	}
	
	/// <summary>
	/// Sets full scale explicitly so the panel stays fully shown after the value stops at the end
	/// of the hold phase.
	/// </summary>
	public void OnCompleteAnimationNotHide () {
		this.gochanRectTransform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
		this.messageRectTransform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
	}
}
