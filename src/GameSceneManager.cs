/*
 * Runs the main game scene: a title screen, a one-time name entry, then the care loop around a
 * moffun whose MP drops to a result screen at zero. A motion type, from GameTimeUtils or forced,
 * decides whether rubbing, shaking or feeding raises or lowers MP, and a 15-second coroutine keeps
 * resyncing it. A sad countdown costs MP while the moffun is ignored in motion 0. The static flags
 * isTitleShown and isCaptureSaved outlive scene reloads. Photo, QR and result flows fade the UI,
 * set capture flags, and OnPostRender grabs the screen and loads another scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;

public class GameSceneManager : MonoBehaviour {
	
	private const float mpGageImageWidth = 340f;
	
	public Canvas canvas;
	public static Rect charaScreenRect;
	/// <summary>
	/// Canvas size in canvas units, with the height fixed to Utils.CANVAS_HEIGHT and the width
	/// scaled to keep the screen's aspect; GetPositionBaseMoffun uses it to resolve anchors.
	/// </summary>
	private Vector2 canvasSize;
	/// <summary>
	/// Canvas units per screen pixel, set once in Start; if CANVAS_HEIGHT is half of Screen.height
	/// it is 0.5, so a touch at pixel y 1000 maps to canvas y 500.
	/// </summary>
	private float canvasRate;
	public RoomBg roomBg;

	// debug
	public RawImage rawImageTest;
	public Button testButton;
	public void OnClickTestButton() {
		moffunImage.ChangeMoffunType(false);
	}
	
	// Title
	public static bool isTitleShown = true;
	/// <summary>
	/// HideTitle appends every active RawImage under titleBg, fades them all, then
	/// OnCompleteHideTitleAnimation sets the list to null, so HideTitle can only run once per
	/// scene.
	/// </summary>
	public List<Graphic> titleGraphicArray;
	public GameObject titleScreen;
	public RoomBg titleBg;
	public Button privacyPolicyBotton;
	public MoffunImage moffunImage;

	// Name Input
	public GameObject nameInputScreen;
	public RawImage nameInputBgShadow;
	public RectTransform nameInputFieldFrame;
	public InputField nameInputField;
	public Button nameInputOkButton;

	// Game
	public static bool isCaptureSaved = false;
	public RectTransform gameScreen;

	// Top UI
	public Button dialogBgDummyButton;

	// Bottom UI
	public Button feedButton;
	public RectTransform feedDialogBgRectTransform;
	public FeedItemTableViewController feedTable;
	public Text feedDialogMoneyText;
	public FeedDish feedDish;
	public GochanMessagePanel gochanMessagePanel;
	public Text nameText;
	public Text moneyText;
	public GottenMoneyIcon gottenMoneyIcon;
	public Image mpGageImage;
	public Text mpGageText;
	/// <summary>
	/// Set once MP reaches zero; Update then stops handling timers and touches, and closing a
	/// dialog with its background dummy shows the result screen.
	/// </summary>
	private bool isDead = false;
	public GameTimeUtils gameTimeUtils;
	public FriendButton friendButtonPrefab;
	/// <summary>
	/// The friend button clone returned by friendButtonPrefab.Show; SyncMotionType hides it before
	/// showing another, and SyncMpGage hides it on death.
	/// </summary>
	private FriendButton shownFriendButton;
	/// <summary>
	/// The pending 15-second resync; each pass of SyncMotionType that gets past its guards stops it
	/// and starts a fresh one.
	/// </summary>
	private Coroutine motionTypeCoroutine;
	public ShakeDetector shakeDetector;
	public ShakeIcon shakeIcon;
	public Shutter shutter;
	/// <summary>
	/// Read by OnPostRender after rendering; these two flags pick whether the grabbed screen goes
	/// to the QR scene or the share scene.
	/// </summary>
	private bool isWaitingCapture = false;
	private bool isWaitingCaptureForQr = false;

	// Menu Dialog
	public Button menuButton;
	public RectTransform menuDialogBgRectTransform;
	public RectTransform pictureBookDialogBgRectTransform;
	public PictureBookItemTableViewController pictureBookTable;
	public Text pictureBookCompleteRateText;
	public RectTransform roomDialogBgRectTransform;
	public RoomItemTableViewController roomTable;
	public Text roomDialogMoneyText;
	
	// Capture Mode
	public Button shareButton;
	/// <summary>
	/// Graphics faded out for a capture and for the result screen; the QR flow appends the moffun's
	/// child images and the friend button's image so they fade as well.
	/// </summary>
	public List<Graphic> noCaptureGraphicArray;
	public GameObject evolutionTimer;
	public Text evolutionTimerText;

	// Result Mode
	public GameObject resultScreen;
	public Graphic[] noResultGraphicArray;
	public RectTransform resultPresentCodeFrameRectTransform;
	public RectTransform resultBackToTitleButtonRectTransform;
	public RectTransform resultPhotoButtonRectTransform;
	public MoffunAngelIcon moffunAngelIcon;
	public RawImage resultBgShadow;
	public Text presentCodeText;
	
	/// <summary>
	/// 0 is the idle state where care raises MP and a sad countdown runs; 1 to 3 are busy states
	/// where care costs MP; 4 and up are friend visits, with friendIndex = motionType - 4. -1 means
	/// none yet, so the first sync always applies.
	/// </summary>
	private int motionType = -1;
	private int friendIndex = -1;
	/// <summary>
	/// While true, motion syncing, rubbing, shaking and the sad countdown are all ignored; the
	/// title, capture and result flows set it, and name entry or leaving the title clears it.
	/// </summary>
	private bool isMotionTypeCanceled = true;
	/// <summary>
	/// The motion type of a friend the player tapped away; a later sync returning that same type is
	/// skipped so the friend does not reappear at once.
	/// </summary>
	private int friendHiddenMotionType = -1;
	/// <summary>
	/// Seconds left before sadness costs MP, counted down in Update; -1 means the countdown is off.
	/// </summary>
	private float sadUntilTime = -1;
	
	/// <summary>
	/// Hides every dialog and overlay first, so the scene always starts from the bare game view
	/// whatever the editor state was.
	/// </summary>
	void Start () {
		// Initialize
		canvasRate = Utils.CANVAS_HEIGHT / Screen.height;
		canvasSize = new Vector2(Screen.width * Utils.CANVAS_HEIGHT / Screen.height, Utils.CANVAS_HEIGHT);
		// Friend clicks reach OnClickFriend through this delegate, set on the prefab before Show
		// is ever called on it.
		friendButtonPrefab.SetOnClickFriendDelegate(delegate(FriendButton friendButton) {
			OnClickFriend(friendButton);
		});

		// Result Mode
		resultScreen.SetActive(false);
		moffunAngelIcon.gameObject.SetActive(false);

		// Bottom UI
		friendButtonPrefab.gameObject.SetActive(false);
		gottenMoneyIcon.gameObject.SetActive(false);
		feedDish.SetActive(false);

		// Menu Dialog Hide
		dialogBgDummyButton.gameObject.SetActive(false);
		gochanMessagePanel.gameObject.SetActive(false);
		feedDialogBgRectTransform.gameObject.SetActive(false);
		menuDialogBgRectTransform.gameObject.SetActive(false);
		pictureBookDialogBgRectTransform.gameObject.SetActive(false);
		roomDialogBgRectTransform.gameObject.SetActive(false);
		evolutionTimer.SetActive(false);

		// Title
		if (isTitleShown) {
			titleScreen.SetActive(true);
		} else {
			Destroy(titleScreen);
			isMotionTypeCanceled = false;
			SyncMotionType(true);
			moffunImage.SetMoffunMovePosition();
		}
		
		// Call delegate
		gameTimeUtils.SetOnDayTypeChangeDelegate(delegate() {
			SyncDayTime();
		});
		moffunImage.SetOnRubDelegate(delegate() {
			OnRubMoffun();
		});
		shakeDetector.SetOnShakeDelegate(delegate() {
			OnShakeMoffun();
		});
		moffunImage.SetOnMoveEndDelegate(delegate() {
			OnMoffunMoveEnd();
		});
		// Evolution feeds set the evolution end time one hour ahead (20 seconds for the debug
		// feed) and change the moffun type; every eat then resyncs motion, since the dish being
		// shown had blocked SyncMotionType.
		moffunImage.SetOnEatEndDelegate(delegate() {
			if (feedDish.feedType == FeedType.FeedTypeEvolution) {
				MoffunDataUtils.evolutionEndTime = DateTime.Now.AddHours(1);
				moffunImage.ChangeMoffunType(false);
			} else if (feedDish.feedType == FeedType.FeedTypeEvolution_ForDebug) {
				MoffunDataUtils.evolutionEndTime = DateTime.Now.AddSeconds(20);
				moffunImage.ChangeMoffunType(false);
			}
			SyncMotionType(true);
		});
		feedDish.SetOnFeedReadyDelegate(delegate() {
			OnFeedReady();
		});
		moffunAngelIcon.SetOnCompleteResultItemShownDelegate(delegate(RawImage resultRawImage) {
			ShowResultScreen(resultRawImage);
		});
		// Called under calling stack of functions on above's OnRubMoffun()
		moffunImage.SetOnChangeTypeDelegate(delegate() {
			if (MoffunDataUtils.moffunType == 0) {
				ShowGochanMessage("モッフンが" + MoffunDataUtils.GetMoffunTypeName(MoffunDataUtils.moffunType) + "に戻ったブイ", -170, false);
			} else {
				ShowGochanMessage("モッフンが" + MoffunDataUtils.GetMoffunTypeName(MoffunDataUtils.moffunType) + "になったブイ", -170, false);
			}
		});
		
		// Synchronize time and initialize
		SyncDayTime();
		// On the first showing, Initialize waits until the end of the frame; after a reload it
		// runs at once.
		if (isTitleShown) {
			StartCoroutine(InitializeCoroutine());
		} else {
			Initialize();
		}
		if (isCaptureSaved) {
			// The flag is cleared before the message because ShowGochanMessage returns early while
			// isCaptureSaved is true.
			isCaptureSaved = false;
			ShowGochanMessage("撮影した写真を保存したブイ", -170, false);
		}
		
		SoundUtils.PlayBGM("1946");
	}
	
	IEnumerator InitializeCoroutine() {
		yield return new WaitForEndOfFrame();
		Initialize();
	}

	/// <summary>
	/// A null name sends the player to name entry with the game view hidden; otherwise name entry
	/// is destroyed. SyncMpGage(true) runs either way, so a saved MP of 0 marks the moffun dead at
	/// once.
	/// </summary>
	void Initialize() {
		if (CommonData.moffunName == null) {
			CheckNameInputState();
			nameInputScreen.gameObject.SetActive(true);
			gameScreen.gameObject.SetActive(false);
		} else {
			Destroy(nameInputScreen);
			gameScreen.gameObject.SetActive(true);
			nameText.text = CommonData.moffunName + "モッフン";
		}
		
		moneyText.text = CommonData.money + string.Empty;
		SyncMpGage(true);
	}

	void HideTitle() {
		isTitleShown = false;
		
		SoundUtils.PlaySE("button26");
		// Motion starts only with a named, living moffun; otherwise OnCompleteHideTitleAnimation
		// leads to name entry or the result.
		if (CommonData.moffunName != null && MoffunDataUtils.moffunMp > 0) {
			isMotionTypeCanceled = false;
			SyncMotionType(false);
		}

		for (int i = 0; i < titleBg.transform.childCount; i++) {
			Transform child = titleBg.transform.GetChild(i);
			if (child.gameObject.activeSelf) {
				titleGraphicArray.Add(child.GetComponent<RawImage>());
			}
		}

		// iTween calls the update and complete handlers by method name, so renaming those methods
		// silently breaks the fade.
		iTween.ValueTo(gameObject, iTween.Hash("from", 1f, "to", 0f, "time", 1.0f, "onupdatetarget", gameObject,
			"onupdate", "OnHideTitleAnimation", "oncompletetarget", gameObject, 
			"oncomplete", "OnCompleteHideTitleAnimation"));
	}

	void OnHideTitleAnimation(float value) {
		foreach (Graphic graphic in titleGraphicArray) {
			graphic.color = new Color(graphic.color.r, graphic.color.g, graphic.color.b, value);
		}
	}

	/// <summary>
	/// Runs after the one-second fade: no name asks for one, zero MP shows the result (SyncMpGage
	/// skipped it while the title was up), and any other state shows the current motion message.
	/// </summary>
	void OnCompleteHideTitleAnimation() {
		if (CommonData.moffunName == null) {
			ShowGochanMessage("モッフンに名前をつけてブイ", -40, false);
		} else if (MoffunDataUtils.moffunMp == 0) {
			ShowResult();
		} else {
			ShowMotionTypeMessage();
			moffunImage.SetMoffunMovePosition();
		}
		Destroy(titleScreen);
		titleGraphicArray = null;
		titleScreen = null;
	}
	
	/// <summary>
	/// Scales the gauge bar horizontally to MP/100, so MP 37 gives an x scale of 0.37, either at
	/// once or with a 0.2 s ease.
	/// </summary>
	void SyncMpGage(bool isNoAnimation = false) {
		Utils.Log("SyncMpGage MP = " + MoffunDataUtils.moffunMp);
		mpGageText.text = "MP:" + MoffunDataUtils.moffunMp;
		float value = MoffunDataUtils.moffunMp / 100f;
		if (isNoAnimation) {
			mpGageImage.rectTransform.localScale = new Vector3(value, 1, 1);
		} else {
			iTween.ScaleTo(mpGageImage.gameObject, iTween.Hash("x", value, "time", 0.2f, "easetype", iTween.EaseType.easeOutCirc));
		}
		// At zero MP the moffun is marked dead and a result item is chosen. The result screen
		// waits while a dialog is open (its closing shows it) or while the title is shown (the
		// title fade handles MP 0).
		if (MoffunDataUtils.moffunMp <= 0) {
			isDead = true;
			moffunImage.isDead = true;
			isMotionTypeCanceled = true;
			ResultItemUtils.SetResultItem();
			// 友だちを消す
			if (shownFriendButton != null) {
				shownFriendButton.Hide();
			}
			//リザルト画面へ
			if (!dialogBgDummyButton.gameObject.activeSelf && !isTitleShown) {
				ShowResult();
			}
		}
	}
	
	void SyncDayTime() {
		roomBg.SyncDayTime(false);
	}

	#region NameInput
	
	/// <summary>
	/// The OK button is enabled only when the field holds at least one character.
	/// </summary>
	public void CheckNameInputState() {
		nameInputOkButton.interactable = nameInputField.text.Length > 0;
	}

	/// <summary>
	/// Saves the name and starts motion, then plays one fade: the input frame and button shrink to
	/// nothing while the game screen, started at 1.5 times height, settles to normal.
	/// </summary>
	public void OnClickNameInputOkButton() {
		SoundUtils.PlayButtonSE();
		CommonData.moffunName = nameInputField.text;
		nameText.text = CommonData.moffunName + "モッフン";
		isMotionTypeCanceled = false;
		SyncMotionType(false);

		gameScreen.gameObject.SetActive(true);
		gameScreen.localScale = new Vector3(1, 1.5f, 1);
		iTween.ValueTo(gameObject, iTween.Hash("from", 1f, "to", 0f, "time", 1.0f, "onupdatetarget", gameObject, 
			"onupdate", "OnHideNameInputAnimation", "oncompletetarget", gameObject, 
			"oncomplete", "OnCompleteHideNameInputAnimation"));
		moffunImage.SetMoffunMovePosition();
	}

	/// <summary>
	/// At value 0.5 the input parts are half size, the shadow alpha is 0.3 and the game screen y
	/// scale is 1.25; at 0 all reach their final state.
	/// </summary>
	void OnHideNameInputAnimation(float value) {
		Vector3 scale = new Vector3(value, value, 1);
		nameInputFieldFrame.localScale = scale;
		nameInputOkButton.GetComponent<RectTransform>().localScale = scale;
		nameInputBgShadow.color = new Color(0, 0, 0, value * 0.6f);
		gameScreen.localScale = new Vector3(1, 1f + value * 0.5f, 1);
	}

	void OnCompleteHideNameInputAnimation() {
		Destroy(nameInputScreen);
		gameScreen.localScale = new Vector3(1, 1, 1);
		ShowMotionTypeMessage();
		moffunImage.SetMoffunMovePosition();
	}
	
	#endregion
	
	#region Motion
	
	/// <summary>
	/// SyncMotionType restarts this each time, so the 15-second poll keeps going only while its
	/// guards let it through.
	/// </summary>
	IEnumerator SyncMotionTypeCoroutine() {
		yield return new WaitForSeconds(15f);
		SyncMotionType(true);
	}

	/// <summary>
	/// Returns early while motion is cancelled, the feed dialog is open or a dish is shown; in
	/// those cases no new coroutine starts and polling stops until something calls this again, such
	/// as the eat-end delegate.
	/// </summary>
	void SyncMotionType(bool isShowMessage, int forcedMotionType = -1) {
		if (isMotionTypeCanceled) {
			return;
		}
		if (feedDialogBgRectTransform.gameObject.activeSelf) {
			return;
		}
		if (feedDish.isShown) {
			return;
		}
		if (motionTypeCoroutine != null) {
			StopCoroutine(motionTypeCoroutine);
		}
		motionTypeCoroutine = StartCoroutine(SyncMotionTypeCoroutine());
		
		int newMotionType;
		if (forcedMotionType < 0) {
			newMotionType = GameTimeUtils.GetNowMoffunMotion();
		} else {
			newMotionType = forcedMotionType;
		}
		// An unchanged motion or one equal to the hidden friend's motion changes nothing, though
		// the poll has already been restarted.
		if (newMotionType == motionType || newMotionType == friendHiddenMotionType) {
			return;
		}
		
		motionType = newMotionType;
		int preFriendIndex = -1;
		// Only a forced change records the friend that was present, so the message can say that
		// friend went home.
		if (forcedMotionType >= 0) {
			preFriendIndex = friendIndex;
		}
		switch (motionType) {
		case 0:
			friendIndex = -1;
			// Entering motion 0 starts the sad countdown unless one is running already.
			if (sadUntilTime < 0) {
				SetSadUntilTime();
			}
			// A forced change to 0 hides a friend, so its marker stays.
			if (forcedMotionType < 0) {
				friendHiddenMotionType = -1;
			}
			break;
		case 1:
		case 2:
		case 3:
			friendIndex = -1;
			sadUntilTime = -1;
			friendHiddenMotionType = -1;
			break;
		default:
			friendIndex = motionType - 4;
			sadUntilTime = -1;
			friendHiddenMotionType = -1;
			break;
		}
		moffunImage.SetMotionType(motionType);
		if (isShowMessage) {
			ShowMotionTypeMessage(preFriendIndex);
		}
		
		// The old friend button always goes; a new one shows only for friend motions.
		if (shownFriendButton != null) {
			shownFriendButton.Hide();
			shownFriendButton = null;
		}
		if (friendIndex >= 0) {
			shownFriendButton = friendButtonPrefab.Show(friendIndex);
		}
	}
	
	/// <summary>
	/// Builds two lines for the current motion; after a forced change to 0, preFriendIndex prefixes
	/// the sad line with the leaving friend's name.
	/// </summary>
	void ShowMotionTypeMessage(int preFriendIndex = -1) {
		List<string> messageList = new List<string>();
		switch (motionType) {
		case 0:
			string sadMessage = "モッフンは寂しそうにたたずんでるブイ";
			if (preFriendIndex >= 0) {
				sadMessage = FriendDataUtils.GetFriendName(preFriendIndex) + "が帰って、" + sadMessage;
			}
			messageList.Add(sadMessage);
			messageList.Add("モッフンを撫でてあげてほしいブイ");
			break;
		case 1:
			messageList.Add("モッフンはスマホを操作しているブイ");
			messageList.Add("そっとしておいて欲しいブイ");
			break;
		case 2:
			messageList.Add("モッフンは勉強してるブイ");
			messageList.Add("そっとしておいて欲しいブイ");
			break;
		case 3:
			messageList.Add("モッフンは寝ているブイ");
			messageList.Add("そっとしておいて欲しいブイ");
			break;
		default:
			messageList.Add(FriendDataUtils.GetFriendName(friendIndex) + "が遊びに来てるブイ");
			messageList.Add("そっとしておいて欲しいブイ");
			break;
		}
		ShowGochanMessage(messageList, -170, false);
	}
	
	/// <summary>
	/// A bigger moffun gets sad sooner: scale 0.5 gives 15 s, 3.25 gives 10 s and 6.0 gives 5 s.
	/// </summary>
	void SetSadUntilTime() {
		sadUntilTime = 15 - 10 * (MoffunDataUtils.moffunScale - 0.5f) / 5.5f;
	}

	/// <summary>
	/// Called by Update when the countdown reaches zero. Still in motion 0, it costs 1 MP, shows a
	/// warning and rearms the countdown; otherwise the countdown is switched off.
	/// </summary>
	void ReduceMpBySad() {
		if (isMotionTypeCanceled) {
			return;
		}
		if (motionType == 0) {
			ChangeMp(-1);
			List<string> messageList = new List<string>();
			messageList.Add("モッフンをかまってあげないと、寂しくてMPが下がるブイ");
			messageList.Add("モッフンを撫でてあげてほしいブイ");
			ShowGochanMessage(messageList, -170, false);
			SyncMpGage(false);
			SetSadUntilTime();
		} else {
			sadUntilTime = -1;
		}
	}
	
	#endregion

	#region MP
	
	/// <summary>
	/// A gain during motion 0 restarts the sad countdown, so attention postpones the next loss. The
	/// emotion shows only if MP is still above zero after the saved change.
	/// </summary>
	void ChangeMp(int diff) {
		if (diff > 0 && motionType == 0) {
			SetSadUntilTime();
		}
		MoffunDataUtils.ChangeSavedMp(diff);
		if (MoffunDataUtils.moffunMp > 0) {
			moffunImage.ShowEmotion(diff > 0);
		}
	}
	
	#endregion
	
	#region Push
	
	/// <summary>
	/// On pause a notification is scheduled 60*60*24 seconds ahead, one day; on resume it is
	/// cleared.
	/// </summary>
	void OnApplicationPause(bool pauseStatus) {
		if (pauseStatus) {
			NotificationPluginInterface.showNotification(60 * 60 * 24, "思春期ウサギ", "モッフンがさみしがってるブイ");
		} else {
			NotificationPluginInterface.clearNotification();
		}
	}
	
	#endregion

	#region Update

	/// <summary>
	/// While the title is shown, only a first touch ending is handled: it dismisses the title
	/// unless the privacy policy button is the selected object, and nothing below runs.
	/// </summary>
	void Update() {
		if (isTitleShown && titleScreen != null) {
			if (Input.touchCount > 0 && Input.touches[0].phase == TouchPhase.Ended) {
				EventSystem eventSystem = EventSystem.current;
				if (eventSystem != null) {
					if (eventSystem.currentSelectedGameObject == privacyPolicyBotton.gameObject) {
						return;
					}
				}
				HideTitle();
			}
			return;
		}

		if (isDead) {
			
			return;
		}

		// The evolution timer is checked every frame only while the moffun type is not the normal
		// one.
		if (MoffunDataUtils.moffunType != MoffunDataUtils.NORMAL_MOFFUN_TYPE) {
			SyncEvolutionTimer();
		}
		
		// mpが上がり続ける問題の仮の対応
		if (sadUntilTime > 0 && !feedDish.isShown) { // フードディッシュ表示中は経過しない
			sadUntilTime -= Time.deltaTime;
			if (sadUntilTime <= 0) {
				ReduceMpBySad();
			}
		}
		
		// Touch began and moved reach the moffun only with no dialog open; ended and cancelled
		// always pass through so a gesture in progress can finish.
		if (Input.touchCount > 0) {
			switch (Input.touches[0].phase) {
			case TouchPhase.Began:
				if (!dialogBgDummyButton.gameObject.activeSelf) {
					OnTouch(Input.touches[0].position);
				}
				break;
			case TouchPhase.Moved:
				if (!dialogBgDummyButton.gameObject.activeSelf) {
					OnTouch(Input.touches[0].position);
				}
				break;
			case TouchPhase.Ended:
			case TouchPhase.Canceled:
				OnTouchEnded(Input.touches[0].position);
				break;
			}
		}
	}
	
	/// <summary>
	/// Shows the evolution time left; once it is up, the timer hides and the moffun changes back.
	/// </summary>
	void SyncEvolutionTimer() {
		// Shown as hours, minutes and seconds, so 3725 s left reads 01:02:05; once time runs out
		// the timer hides and ChangeMoffunType(true) is called.
		TimeSpan remainingTime = MoffunDataUtils.evolutionEndTime - DateTime.Now;
		if (remainingTime.TotalSeconds > 0) {
			evolutionTimer.SetActive(true);
			evolutionTimerText.text = string.Format("{0:D2}:{1:D2}:{2:D2}", remainingTime.Hours, remainingTime.Minutes, remainingTime.Seconds);
		} else {
			evolutionTimer.SetActive(false);
			moffunImage.ChangeMoffunType(true);
		}
	}

	/// <summary>
	/// Converts a screen touch to coordinates from the moffun rect's lower-left corner:
	/// anchoredPosition plus canvasSize*anchorMin, minus pivot*size*scale. With canvas width 640,
	/// anchorMin (0.5,0), anchoredPosition (0,100), pivot (0.5,0), size 200 and scale 1, the corner
	/// is (220,100), so a touch at canvas (300,150) becomes (80,50).
	/// </summary>
	Vector2 GetPositionBaseMoffun(Vector2 touchPosition) {
		Vector2 canvasPosition = new Vector2(touchPosition.x * canvasRate, touchPosition.y * canvasRate);
		Vector2 positionBaseMoffun = new Vector2(
			canvasPosition.x - (moffunImage.rectTransform.anchoredPosition.x + (canvasSize.x * moffunImage.rectTransform.anchorMin.x)
				- moffunImage.rectTransform.pivot.x * moffunImage.rectTransform.sizeDelta.x * moffunImage.rectTransform.localScale.x),
			canvasPosition.y - (moffunImage.rectTransform.anchoredPosition.y + (canvasSize.y * moffunImage.rectTransform.anchorMin.y)
				- moffunImage.rectTransform.pivot.y * moffunImage.rectTransform.sizeDelta.y * moffunImage.rectTransform.localScale.y));
		return positionBaseMoffun;
	}
	
	void OnTouch(Vector2 touchPosition) {
		Vector2 positionBaseMoffun = GetPositionBaseMoffun(touchPosition);
		moffunImage.OnTouchMoffun(positionBaseMoffun);
	}

	void OnTouchEnded(Vector2 touchPosition) {
		Vector2 positionBaseMoffun = GetPositionBaseMoffun(touchPosition);
		moffunImage.OnTouchMoffunEnded(positionBaseMoffun);
	}

	void LateUpdate() {
		//Rectの警告でないようにUpdateもオーバーライドしておく
	}

	#endregion
	
	#region Capture
	
	public void OnClickBackButton() {
	}

	public void OnShareButtonClicked() {
		SoundUtils.PlayButtonSE();
		TakeCapture("OnCompleteCaptureAnimation");
	}
	
	/// <summary>
	/// Cancels motion so no care input changes MP, stops the message animation and locks the three
	/// buttons, then fades noCaptureGraphicArray over 0.5 s and calls the named completion handler.
	/// </summary>
	void TakeCapture(string onComplete) {
		isMotionTypeCanceled = true;
		gochanMessagePanel.StopAnimation();
		menuButton.interactable = false;
		feedButton.interactable = false;
		shareButton.interactable = false;
		iTween.ValueTo(gameObject, iTween.Hash("from", 1f, "to", 0f, "time", 0.5f, "onupdatetarget", gameObject,
			"onupdate", "OnCaptureAnimation", "oncompletetarget", gameObject, 
			"oncomplete", onComplete));
	}
	
	/// <summary>
	/// Texts fade as yellow and other graphics as white, overwriting their colors rather than
	/// keeping them.
	/// </summary>
	void OnCaptureAnimation(float value) {
		Color color = new Color(1, 1, 1, value);
		Color colorTitle = new Color(1, 1, 0, value);
		foreach (Graphic graphic in noCaptureGraphicArray) {
			if (graphic is Text) {
				graphic.color = colorTitle;
			} else {
				graphic.color = color;
			}
		}
	}

	/// <summary>
	/// The capture flags are set only after the shutter effect calls back, so the grab happens in
	/// the frame after it.
	/// </summary>
	void OnCompleteCaptureAnimation() {
		shutter.ShowShutter(delegate() {
			ShareNormalSceneManager.isResultMode = false;
			isWaitingCapture = true;
			isWaitingCaptureForQr = false;
		});
	}

	/// <summary>
	/// Unity calls OnPostRender only on a component attached to a camera. The flag is cleared
	/// before the scene load so the screen is grabbed once; the full screen goes into an RGB24
	/// texture handed to the target scene through a static field.
	/// </summary>
	void OnPostRender () {
		if (isWaitingCapture) {
			int width = Screen.width;
			int height = Screen.height;
			Texture2D texture = new Texture2D(width, height, TextureFormat.RGB24, false);
			// 指定した座標から画面サイズ分を取得
			texture.ReadPixels(new Rect(0, 0, width, height), 0, 0);
			texture.Apply();

			rawImageTest.gameObject.SetActive(true);
			rawImageTest.texture = texture;
			isWaitingCapture = false;
			
			if (isWaitingCaptureForQr) {
				QrSceneManager.captureTexture = texture;
				SceneManager.LoadScene("4_qr");
			} else {
				ShareNormalSceneManager.captureTexture = texture;
				SceneManager.LoadScene("5_share_normal");
			}
		}
	}
	
	
	#endregion
	
	#region Menu Dialog
	
	/// <summary>
	/// The active dummy background button is the "dialog open" signal checked by Update and
	/// SyncMpGage; the dialog springs open by scaling x from 0 to 1 over 0.3 s.
	/// </summary>
	void ShowDialog(RectTransform dialogRectTransform) {
		dialogBgDummyButton.gameObject.SetActive(true);
		dialogRectTransform.gameObject.SetActive(true);
		dialogRectTransform.localScale = new Vector3(0, 1, 1);
		iTween.ScaleTo(dialogRectTransform.gameObject, iTween.Hash("x", 1, "islocal", true, "time", 0.3f, "easetype", iTween.EaseType.easeOutBack));
	}

	/// <summary>
	/// true means this closing ends the dialog chain, so the dummy background goes too; false is
	/// for switching straight to another dialog.
	/// </summary>
	void HideDialog(RectTransform dialogRectTransform, bool isHideBgDummy) {
		HideDialog(dialogRectTransform, isHideBgDummy ? "OnCompleteHideDialog_HideBgDummy" : "OnCompleteHideDialog");
	}
	
	/// <summary>
	/// The dialog's GameObject travels as oncompleteparams, so the completion handler must take one
	/// GameObject argument.
	/// </summary>
	void HideDialog(RectTransform dialogRectTransform, string onComplete) {
		iTween.ScaleTo(dialogRectTransform.gameObject, iTween.Hash("x", 0, "islocal", true, "time", 0.3f, "easetype", iTween.EaseType.easeInBack,
			"oncompletetarget", gameObject, "oncomplete", onComplete, "oncompleteparams", dialogRectTransform.gameObject));
	}

	void OnCompleteHideDialog(GameObject dialog) {
		dialog.SetActive(false);
	}

	/// <summary>
	/// A death that happened while the dialog was open shows the result now that input is free.
	/// </summary>
	void OnCompleteHideDialog_HideBgDummy(GameObject dialog) {
		dialog.SetActive(false);
		dialogBgDummyButton.gameObject.SetActive(false);
		
		if (isDead) {
			ShowResult();
		}
	}

	public void OnClickShowFeedPanelButton() {
		SoundUtils.PlayButtonSE();
		ShowDialog(feedDialogBgRectTransform);
		feedTable.LoadData();
		feedDialogMoneyText.text = string.Empty + CommonData.money;
	}
	
	public void OnClickHideFeedPanelButton() {
		SoundUtils.PlayButtonSE();
		HideDialog(feedDialogBgRectTransform, true);
	}
	
	#endregion
	
	#region Feed Dialog
	
	/// <summary>
	/// Only the counter is animated here; money is actually deducted in OnCompleteBuyFeed. With 120
	/// money and a price of 30, the labels count 120 to 90, then CommonData.money becomes 90. The
	/// feed button stays locked until EatFeed.
	/// </summary>
	public void OnBuyFeed(FeedType feedType) {
		feedButton.interactable = false;
		iTween.ValueTo(gameObject, iTween.Hash("from", CommonData.money, "to", CommonData.money - FeedDataUtils.GetFeedPrice(feedType), "time", 0.5f, 
			"onupdatetarget", gameObject, "onupdate", "OnBuyFeedCounterAnimation", 
			"oncompletetarget", gameObject, "oncomplete", "OnCompleteBuyFeed",
			"oncompleteparams", feedType));
	}
	
	void OnBuyFeedCounterAnimation(int money) {
		string moneyText = string.Empty + money;
		feedDialogMoneyText.text = moneyText;
		this.moneyText.text = moneyText;
	}
	
	void OnCompleteBuyFeed(FeedType feedType) {
		CommonData.money -= FeedDataUtils.GetFeedPrice(feedType);
		string moneyText = string.Empty + CommonData.money;
		feedDialogMoneyText.text = moneyText;
		this.moneyText.text = moneyText;
		HideDialog(feedDialogBgRectTransform, true);
		feedDish.Show(feedType);
	}
	
	/// <summary>
	/// In motion 0 the moffun walks to the dish and eats on arrival through OnMoffunMoveEnd;
	/// otherwise it eats at once and takes the penalty. A dish at 400 and a moffun 200 high give y
	/// = max(400 - 60, 0) - 568 = -228.
	/// </summary>
	void OnFeedReady() {
		// とりあえず、モッフンを持ってくるアニメーション
		if (motionType == 0) {
			float moffunPositionY = Math.Max((feedDish.GetFeedPosition() - moffunImage.GetSize().y * 0.3f), 0f);
			moffunPositionY -= 568;
			moffunImage.SetMoffunMovePosition(new Vector2(0f, moffunPositionY), true);
		} else {
			EatFeed();
		}
	}
	
	void EatFeed() {
		// Cleared first so a later OnMoffunMoveEnd cannot eat the same dish twice.
		feedDish.isFeedExists = false;
		if (!isMotionTypeCanceled) {
			feedButton.interactable = true;
		}
		if (motionType == 0) {
			feedDish.Hide(false);
			// Evolution feeds skip the color, growth, coin and message step; their type change
			// happens in the eat-end delegate.
			if (feedDish.feedType != FeedType.FeedTypeEvolution && feedDish.feedType != FeedType.FeedTypeEvolution_ForDebug) {
				MoffunDataUtils.ChangeSavedColor(feedDish.feedType);
				MoffunDataUtils.ChangeSavedScale(0.05f);
				ShowGochanMessage("おやつを食べてMPが上がったブイ", -170, false);
				gottenMoneyIcon.GetMoney((int)(UnityEngine.Random.value * 5), moffunImage);
				moffunImage.SyncMaterialColor();
				moffunImage.SyncMoffunScale();
			}
			// Random.value lies in 0 to 1 inclusive, so the gain is 5 to 14, or 15 when the value
			// is exactly 1.
			ChangeMp(5 + (int)(UnityEngine.Random.value * 10));
			moffunImage.OnEat();
		} else {
			feedDish.Hide(true);
			ChangeMp(-5 - (int)(UnityEngine.Random.value * 10));
			switch (motionType) {
			case 1:
				ShowGochanMessage("スマホ操作中はそっとしておいて欲しいみたいブイ", -170, false);
				break;
			case 2:
				ShowGochanMessage("勉強中はそっとしておいて欲しいみたいブイ", -170, false);
				break;
			case 3:
				ShowGochanMessage("寝ている時はそっとしておいて欲しいみたいブイ", -170, false);
				break;
			default:
				ShowGochanMessage("友達と遊んでる時はそっとしておいて欲しいみたいブイ", -170, false);
				break;
			}
		}
		SyncMpGage(false);
	}

	/// <summary>
	/// Runs after each moffun move ends; a waiting dish is eaten before the next move starts.
	/// </summary>
	void OnMoffunMoveEnd() {
		if (feedDish.isFeedExists) {
			EatFeed();
		}
		moffunImage.SetMoffunMovePosition();
	}
	
	/// <summary>
	/// Rubbing in motion 0 gives 5 to 15 MP and 1 to 5 coins; in any other motion it costs 5 to 15
	/// MP with a message matched to the motion.
	/// </summary>
	void OnRubMoffun() {
		if (isMotionTypeCanceled) {
			return;
		}
		if (motionType == 0) {
			ChangeMp(5 + (int)(UnityEngine.Random.value * 10));
			ShowGochanMessage("モッフンがスキンシップに喜んでるブイ", -170, false);
			gottenMoneyIcon.GetMoney(1 + (int)(UnityEngine.Random.value * 5), moffunImage);
		} else {
			ChangeMp(-5 - (int)(UnityEngine.Random.value * 10));
			switch (motionType) {
			case 1:
				ShowGochanMessage("スマホ操作中はそっとしておくブイ", -170, false);
				break;
			case 2:
				ShowGochanMessage("勉強中はそっとしておくブイ", -170, false);
				break;
			case 3:
				ShowGochanMessage("寝ている時はそっとしておくブイ", -170, false);
				break;
			default:
				ShowGochanMessage("友達と遊んでる時はそっとしておくブイ", -170, false);
				break;
			}
		}
		SyncMpGage(false);
	}
	
	/// <summary>
	/// Same reward and penalty as rubbing, except the coin gain can be zero and a shake icon always
	/// shows first.
	/// </summary>
	void OnShakeMoffun() {
		if (isMotionTypeCanceled) {
			return;
		}
		shakeIcon.ShowShakeIcon();
		if (motionType == 0) {
			ChangeMp(5 + (int)(UnityEngine.Random.value * 10));
			ShowGochanMessage("シェイクが楽しいみたいブイ", -170, false);
			gottenMoneyIcon.GetMoney((int)(UnityEngine.Random.value * 5), moffunImage);
		} else {
			ChangeMp(-5 - (int)(UnityEngine.Random.value * 10));
			switch (motionType) {
			case 1:
				ShowGochanMessage("スマホ操作中はシェイクしないで欲しいみたいブイ", -170, false);
				break;
			case 2:
				ShowGochanMessage("勉強中はシェイクしないで欲しいみたいブイ", -170, false);
				break;
			case 3:
				ShowGochanMessage("寝ている時はシェイクしないで欲しいみたいブイ", -170, false);
				break;
			default:
				ShowGochanMessage("友達と遊んでる時はシェイクしないで欲しいみたいブイ", -170, false);
				break;
			}
		}
		SyncMpGage(false);
	}
	
	#endregion
	
	#region GochanMessage
	
	public void ShowGochanMessage(string message, int positionY = -170, bool isNotToHide = false) {
		List<string> list = new List<string>();
		list.Add(message);
		ShowGochanMessage(list, positionY, isNotToHide);
	}
	
	/// <summary>
	/// Every message passes through here, and all are dropped while isCaptureSaved is set.
	/// </summary>
	public void ShowGochanMessage(List<string> messageList, int positionY = -170, bool isNotToHide = false) {
		if (isCaptureSaved) {
			return;
		}
		gochanMessagePanel.ShowGochanMessage(messageList, positionY, isNotToHide);
	}
	
	#endregion
	
	#region Friend Button
	
	/// <summary>
	/// Tapping the current visitor records its motion as hidden and forces motion 0, which says the
	/// friend went home and starts the sad countdown. The picture book count is raised for any
	/// friend tapped.
	/// </summary>
	public void OnClickFriend(FriendButton friendButton) {
		SoundUtils.PlayButtonSE();
		if (friendIndex == friendButton.friendIndex) {
			// タップではなく直接モッフンと触れ合った際にタップして隠した場合に隠して次のモーションを出すのを回避する対応
			friendHiddenMotionType = motionType;
			SyncMotionType(true, 0);
		}
		FriendGettingInfo gettingInfo;
		// A friend with no entry yet gets one with count 0 plus a first-catch animation and
		// message, so the saved count is 1 after the first tap.
		CommonData.friendGettingInfoDictionary.TryGetValue(friendButton.friendIndex, out gettingInfo);
		if (gettingInfo == null) {
			gettingInfo = new FriendGettingInfo();
			gettingInfo.friendIndex = friendButton.friendIndex;
			gettingInfo.gettingCount = 0;
			
			friendButton.ShowGettingAnimation();
			ShowGochanMessage(FriendDataUtils.GetFriendName(gettingInfo.friendIndex) + "を図鑑に登録したブイ");
		}
		gettingInfo.gettingCount++;
		CommonData.SaveFriendGettingInfo(gettingInfo);
	}
	
	#endregion
	
	#region Menu Dialog
	
	public void OnClickShowMenuPanelButton() {
		SoundUtils.PlayButtonSE();
		ShowDialog(menuDialogBgRectTransform);
	}
	
	public void OnClickHideMenuPanelButton() {
		SoundUtils.PlayButtonSE();
		HideDialog(menuDialogBgRectTransform, true);
	}
	
	/// <summary>
	/// The menu closes without removing the dummy background because the picture book dialog
	/// replaces it.
	/// </summary>
	public void OnClickPictureBookButton() {
		SoundUtils.PlayButtonSE();
		ShowDialog(pictureBookDialogBgRectTransform);
		pictureBookTable.LoadData();
		// The book total is FRIEND_NUM; the numerator is the count of friends ever met.
		pictureBookCompleteRateText.text = CommonData.friendGettingInfoDictionary.Count + "/" + FriendDataUtils.FRIEND_NUM;
		HideDialog(menuDialogBgRectTransform, false);
	}
	
	public void OnClickHidePictureBookButton() {
		SoundUtils.PlayButtonSE();
		HideDialog(pictureBookDialogBgRectTransform, true);
	}
	
	#endregion
	
	#region Qr Button
	
	/// <summary>
	/// The QR flow shares the menu close but uses its own completion to start the capture.
	/// </summary>
	public void OnClickQRButton() {
		SoundUtils.PlayButtonSE();
		HideDialog(menuDialogBgRectTransform, "OnCompleteHideMenuDialogForQr");
	}

	/// <summary>
	/// Runs the usual close, which also clears the dummy background, then shrinks the moffun and
	/// adds its child images and any friend image to the fade list so the QR capture leaves them
	/// out.
	/// </summary>
	void OnCompleteHideMenuDialogForQr(GameObject dialog) {
		OnCompleteHideDialog_HideBgDummy(dialog);
		iTween.ScaleTo(moffunImage.gameObject, iTween.Hash("x", 0f, "time", 0.5f, "easetype", iTween.EaseType.easeInBack));
		// moffunを消す
		for (int i = 0; i < moffunImage.transform.childCount; i++) {
			Transform child = moffunImage.transform.GetChild(i);
			Image image = child.GetComponent<Image>();
			if (image != null) {
				noCaptureGraphicArray.Add(image);
			} else {
				RawImage rawImage = child.GetComponent<RawImage>();
				if (rawImage != null) {
					noCaptureGraphicArray.Add(rawImage);
				}
			}
		}
		if (shownFriendButton != null) {
			noCaptureGraphicArray.Add(shownFriendButton.GetComponentInChildren<Image>());
		}

		TakeCapture("OnCompleteCaptureAnimationForQr");
	}
	
	/// <summary>
	/// No shutter here: the next OnPostRender grabs the screen for the QR scene.
	/// </summary>
	void OnCompleteCaptureAnimationForQr() {
		isWaitingCapture = true;
		isWaitingCaptureForQr = true;
	}
	
	#endregion
	
	#region Room Dialog
	
	public void OnClickShowRoomPanelButton() {
		SoundUtils.PlayButtonSE();
		ShowDialog(roomDialogBgRectTransform);
		roomTable.LoadData();
		roomDialogMoneyText.text = string.Empty + CommonData.money;
		HideDialog(menuDialogBgRectTransform, false);
	}

	public void OnClickHideRoomPanelButton() {
		SoundUtils.PlayButtonSE();
		HideDialog(roomDialogBgRectTransform, true);
	}
	
	#endregion
	
	#region Room Buy
	
	/// <summary>
	/// Same counter pattern as OnBuyFeed: money is deducted, the room is added and the room is
	/// switched only when the animation completes.
	/// </summary>
	public void OnBuyRoom(RoomType roomType) {
		iTween.ValueTo(gameObject, iTween.Hash("from", CommonData.money, "to", CommonData.money - RoomDataUtils.GetRoomPrice(roomType), "time", 0.5f, 
			"onupdatetarget", gameObject, "onupdate", "OnBuyRoomCounterAnimation", 
			"oncompletetarget", gameObject, "oncomplete", "OnCompleteBuyRoom",
			"oncompleteparams", roomType));
	}
	
	void OnBuyRoomCounterAnimation(int money) {
		string moneyText = string.Empty + money;
		roomDialogMoneyText.text = moneyText;
		this.moneyText.text = moneyText;
	}
	
	void OnCompleteBuyRoom(RoomType roomType) {
		CommonData.money -= RoomDataUtils.GetRoomPrice(roomType);
		string moneyText = string.Empty + CommonData.money;
		roomDialogMoneyText.text = moneyText;
		this.moneyText.text = moneyText;
		RoomDataUtils.AddGottenRoom(roomType);
		OnChangeRoom(roomType);
	}
	
	#endregion

	#region Room Change

	/// <summary>
	/// Sets the chosen room, redraws the background and closes the room dialog together with the
	/// dummy background.
	/// </summary>
	public void OnChangeRoom(RoomType roomType) {
		RoomDataUtils.selectedRoomType = roomType;
		roomBg.ShowRoom();
		HideDialog(roomDialogBgRectTransform, true);
	}
	
	#endregion
	#region Result Screen
	
	/// <summary>
	/// Locks all input and hides the three result elements and the shadow; the angel animation's
	/// completion delegate, set in Start, then calls ShowResultScreen.
	/// </summary>
	void ShowResult() {
		isMotionTypeCanceled = true;
		moffunImage.isMoveStop = true;
		menuButton.interactable = false;
		feedButton.interactable = false;
		shareButton.interactable = false;
		
		// mpが0になったとき
		resultScreen.SetActive(true);
		resultPresentCodeFrameRectTransform.localScale = new Vector3(0, 0, 1);
		resultBackToTitleButtonRectTransform.localScale = new Vector3(0, 0, 1);
		resultPhotoButtonRectTransform.localScale = new Vector3(0, 0, 1);
		resultBgShadow.color = new Color(0, 0, 0, 0);
		moffunAngelIcon.RunAnimation();
	}
	
	/// <summary>
	/// The result message stays on screen. The UI fades over 0.5 s while the result image moves to
	/// the local origin; the three elements pop in after 0.5, 0.7 and 0.7 s, and the last one's
	/// completion fixes the final state.
	/// </summary>
	void ShowResultScreen(RawImage resultRawImage) {
		ShowGochanMessage("モッフンが" + ResultItemUtils.GetResultItemName() + "になったブイ", -140, true);
		presentCodeText.text = ResultItemUtils.GetResultItemCode();
		iTween.ValueTo(gameObject, iTween.Hash("from", 1f, "to", 0f, "time", 0.5f, "onupdatetarget", gameObject, "onupdate", "OnResultAnimation"));
		iTween.MoveTo(resultRawImage.gameObject, iTween.Hash("x", 0f, "y", 0f, "islocal", true, "time", 1.5f, "easetype", iTween.EaseType.linear));
		iTween.ScaleTo(resultPresentCodeFrameRectTransform.gameObject, iTween.Hash("x", 1f, "y", 1f, "time", 0.5f, "delay", 0.5f, "easetype", iTween.EaseType.easeOutBack));
		iTween.ScaleTo(resultBackToTitleButtonRectTransform.gameObject, iTween.Hash("x", 1f, "y", 1f, "time", 0.5f, "delay", 0.7f, "easetype", iTween.EaseType.easeOutBack));
		iTween.ScaleTo(resultPhotoButtonRectTransform.gameObject, iTween.Hash("x", 1f, "y", 1f, "time", 0.5f, "delay", 0.7f, "easetype", iTween.EaseType.easeOutBack,
			"oncompletetarget", gameObject, "oncomplete", "OnCompleteResultAnimation"));
	}

	/// <summary>
	/// The shadow darkens as the UI fades: at value 0.25 the UI alpha is 0.25 and the shadow alpha
	/// is 0.45.
	/// </summary>
	void OnResultAnimation(float value) {
		foreach (Graphic graphic in noCaptureGraphicArray) {
			graphic.color = new Color(graphic.color.r, graphic.color.g, graphic.color.b, value);
		}
		foreach (Graphic graphic in noResultGraphicArray) {
			graphic.color = new Color(graphic.color.r, graphic.color.g, graphic.color.b, value);
		}
		resultBgShadow.color = new Color(0, 0, 0, 0.6f * (1f - value));
	}

	/// <summary>
	/// Scales are set exactly to 1 and the faded graphics are deactivated, so they no longer take
	/// input.
	/// </summary>
	void OnCompleteResultAnimation() {
		resultPresentCodeFrameRectTransform.localScale = new Vector3(1, 1, 1);
		resultBackToTitleButtonRectTransform.localScale = new Vector3(1, 1, 1);
		resultPhotoButtonRectTransform.localScale = new Vector3(1, 1, 1);

		foreach (Graphic graphic in noCaptureGraphicArray) {
			graphic.gameObject.SetActive(false);
		}
		foreach (Graphic graphic in noResultGraphicArray) {
			graphic.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Copies the same code shown in presentCodeText.
	/// </summary>
	public void OnClickResultPresentCodeCopyButton() {
		SoundUtils.PlayButtonSE();
		ClipboardPluginInterface.copy(ResultItemUtils.GetResultItemCode());
	}
	
	/// <summary>
	/// Opens an external web page in the device browser.
	/// </summary>
	public void OnClickResultSiteButton() {
		SoundUtils.PlayButtonSE();
		Application.OpenURL("http://www.yahoo.co.jp/");
	}
		
	public void OnClickResultBackToTitleButton() {
		SoundUtils.PlayButtonSE();
		ShareNormalSceneManager.ResetResultData();
		// Reloading this scene restarts the game; ResetResultData sets isTitleShown, so the title
		// shows.
		SceneManager.LoadScene("3_game");
	}

	/// <summary>
	/// Shrinks the result elements away, then takes a result-mode photo through the shutter and
	/// OnPostRender.
	/// </summary>
	public void OnClickResultOkButton() {
		SoundUtils.PlayButtonSE();
		iTween.ScaleTo(resultPresentCodeFrameRectTransform.gameObject, iTween.Hash("x", 0f, "y", 0f, "time", 0.5f, "delay", 0f, "easetype", iTween.EaseType.easeInBack));
		iTween.ScaleTo(resultBackToTitleButtonRectTransform.gameObject, iTween.Hash("x", 0f, "y", 0f, "time", 0.5f, "delay", 0.2f, "easetype", iTween.EaseType.easeInBack));
		iTween.ScaleTo(resultPhotoButtonRectTransform.gameObject, iTween.Hash("x", 0f, "y", 0f, "time", 0.5f, "delay", 0.2f, "easetype", iTween.EaseType.easeInBack,
			"oncompletetarget", gameObject, "oncomplete", "OnCompleteResultOkAnimation"));
	}

	public void OnCompleteResultOkAnimation() {
		resultPresentCodeFrameRectTransform.gameObject.SetActive(false);
		resultBackToTitleButtonRectTransform.gameObject.SetActive(false);
		resultPhotoButtonRectTransform.gameObject.SetActive(false);
		shutter.ShowShutter(delegate() {
			ShareNormalSceneManager.isResultMode = true;
			isWaitingCapture = true;
			isWaitingCaptureForQr = false;
		});
	}
	#endregion
	#region PrivacyPolicy
	
	/// <summary>
	/// Opens the privacy policy page in the browser; Update skips dismissing the title while this
	/// button is the selected object.
	/// </summary>
	public void OnClickPrivacyPolicyButton() {
		SoundUtils.PlayButtonSE();
		Application.OpenURL("http://www.broadcaster.example/privacy/");
	}
	
	#endregion
}
