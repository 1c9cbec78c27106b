/*
 * Acts as a template for friend buttons: Show clones this object, starts the clone at a fixed
 * off-side point and gives it a random target. Each frame Update moves a button toward its target
 * at moveSpeed; on arrival it picks a new random point at a slower speed, or destroys itself after
 * Hide. A tap disables the button, sends it back to its start point and hands it to the shared
 * delegate. Friends met for the first time get a pulsing NEW icon.
 */
using UnityEngine;
using UnityEngine.UI;

public class FriendButton : MonoBehaviour {

	const float SHOWN_SPEED = 200f;
	const float NORMAL_SPEED = 50f;
	const float HIDE_SPEED = 100f;
	
	public Vector2 positionToMove;
	
	private RectTransform rectTransform;
	public RectTransform buttonRectTransform;
	public RawImage newIcon;
	public GameObject gettingAnimation;

	public delegate void OnClickFriendDelegate (FriendButton friendButton);
	private OnClickFriendDelegate onClickFriendDelegate;

	/// <summary>
	/// Clones enter at SHOWN_SPEED and switch to NORMAL_SPEED once they reach their first target.
	/// </summary>
	private float moveSpeed = SHOWN_SPEED;
	private bool isToHide;
	private bool isAnimationSet;

	/// <summary>
	/// -1 means no friend assigned; once it is 0 or more, Update sets the Animator's friendNo to
	/// friendIndex + 1.
	/// </summary>
	public int friendIndex = -1;

	// Use this for initialization
	private void Start () {
		this.rectTransform = this.GetComponent<RectTransform> ();
	}
	
	// Update is called once per frame
	private void Update () {

		// E.g. at speed 50 and a 0.02s frame the step is 1 unit; once the remaining distance is no
		// more than one step, the button snaps onto the target rather than overshooting.
		Vector2 moveVec = positionToMove - rectTransform.anchoredPosition;
	
		//移動
		if (moveVec.magnitude > moveSpeed * Time.deltaTime) {			
			rectTransform.anchoredPosition += moveVec.normalized * moveSpeed * Time.deltaTime;
		} else {
			rectTransform.anchoredPosition = positionToMove;

			if(isToHide){
				Destroy(gameObject);
			}else{
				moveSpeed = NORMAL_SPEED;
				SetMovePosition();
			}
		}

		//友達のアニメーション設定
		if (friendIndex >= 0 && !isAnimationSet) {
			// Runs once, on the first frame after friendIndex is set, because isAnimationSet
			// guards it.
			Animator animator = this.buttonRectTransform.gameObject.GetComponent<Animator>();
			animator.SetInteger("friendNo", friendIndex + 1);

			isAnimationSet = true;
		}
	}

	public void SetMovePosition(){
	
		Vector2 buttonSize = buttonRectTransform.sizeDelta;

		// Converts the screen aspect into canvas units; e.g. a canvas height H on a 16:9 landscape
		// screen gives a width of H * 16 / 9.
		float screenWidth = Utils.CANVAS_HEIGHT * Screen.width / Screen.height;

		const float MARGIN = 0.3f;

		// Keeps targets at least 30% of the button width from each side; e.g. a 100-wide button on
		// a 640-wide area gets x between 30 and 610.
		float limitX1 = buttonSize.x * MARGIN;
		float limitX2 = screenWidth - buttonSize.x * MARGIN;

		const float GAME_AREA_HEIGHT_NATIVE = 568f;

		float limitY1 = 0f;
		// Targets stay in the lower 80% of the 568-unit game area, y from 0 to 454.4.
		float limitY2 = GAME_AREA_HEIGHT_NATIVE * 0.8f;

		positionToMove = new Vector2 (limitX1 + Random.value * (limitX2 - limitX1),
		                              limitY1 + Random.value * (limitY2 - limitY1)
		                              );

	}

	/// <summary>
	/// 非表示の位置
	/// </summary>
	private Vector2 GetInitialPosition(){
		// Half a button width left of x 0 at a fixed height; Show starts clones here and Hide
		// sends them back here before destroying them.
		return new Vector2(-buttonRectTransform.sizeDelta.x/2,227.2f);
	}

	public FriendButton Show (int friendIndex){

		// Called on the template, which stays as it is; the configured clone is returned.
		GameObject copiedObject = GameObject.Instantiate (this.gameObject);//新しいキャラをクローンした感じ
		copiedObject.SetActive (true);

		Button copiedObjectButton = copiedObject.GetComponentInChildren<Button>();
		copiedObjectButton.interactable = true;

		FriendButton copiedObjectFriendButton = copiedObject.GetComponent <FriendButton> ();


		copiedObjectFriendButton.friendIndex = friendIndex;

		// Clones share the template's delegate, so SetOnClickFriendDelegate must be called on the
		// template before Show.
		copiedObjectFriendButton.SetOnClickFriendDelegate (onClickFriendDelegate);
		
		copiedObject.transform.SetParent (this.transform.parent);
		// As the first sibling, the clone draws behind the parent's other children.
		copiedObject.transform.SetAsFirstSibling();

		RectTransform objectRectTransform = this.GetComponent<RectTransform> ();
		RectTransform copiedObjectRectTransform = copiedObject.GetComponent<RectTransform> ();
		
		copiedObjectRectTransform.sizeDelta = objectRectTransform.sizeDelta;
		copiedObjectRectTransform.localScale = objectRectTransform.localScale;
		// Uses the clone's own size, copied just above, to compute its start point.
		copiedObjectRectTransform.anchoredPosition = copiedObjectFriendButton.GetInitialPosition ();

		copiedObjectFriendButton.SetMovePosition ();

		//ちょっと珍しい
		switch (friendIndex) {
		// Indexes 3 and 8 hop quickly with a 0.25s swing and 5 sways with a 0.7s swing; the others
		// only drift.
		case 3:
		case 8:

			iTween.MoveTo (copiedObjectButton.gameObject, iTween.Hash ("y", 30f, "islocal", true, "time", 0.25f, "easetype", iTween.EaseType.easeOutQuad, "looptype", iTween.LoopType.pingPong));
			break;
		case 5:

			iTween.MoveTo (copiedObjectButton.gameObject, iTween.Hash ("y", 30f, "islocal", true, "time", 0.7f, "easetype", iTween.EaseType.easeInOutQuad, "looptype", iTween.LoopType.pingPong));
			break;
		default:

			break;
		}

		bool isFirstGetting = true;

		FriendGettingInfo friendGettingInfo;
		// A missing entry leaves friendGettingInfo null, which counts as a first meeting, just as
		// a gettingCount of 0 does.
		CommonData.friendGettingInfoDictionary.TryGetValue (friendIndex, out friendGettingInfo);

		if (friendGettingInfo != null) {

			isFirstGetting = friendGettingInfo.gettingCount == 0;
		}

		//NEWアイコンを出す
		if (isFirstGetting) {
			copiedObjectFriendButton.newIcon.gameObject.SetActive(true);
			copiedObjectFriendButton.ShowNewIcon ();
		}else{
			copiedObjectFriendButton.newIcon.gameObject.SetActive(false);
		}

		return copiedObjectFriendButton;
		
	}
	
	public void Hide(){
		
		this.isToHide = true;
		this.moveSpeed = HIDE_SPEED;
		this.positionToMove = GetInitialPosition ();
	}

	public void ShowNewIcon () {

		// Fetched again because Show calls this on a fresh clone before the clone's Start has set
		// rectTransform.
		this.rectTransform = this.GetComponent<RectTransform> ();

		this.newIcon.rectTransform.localScale = new Vector3(0f,0f,1f);
		// Divides by the button's scale; e.g. a button scaled 0.5 gives a target of 2, and the
		// icon pulses between 0 and that.
		iTween.ScaleTo (this.newIcon.gameObject, iTween.Hash ("x", 1f/this.rectTransform.localScale.x, "y", 1f/this.rectTransform.localScale.y, "islocal", true, "time",0.5f,"easetype",iTween.EaseType.easeOutBack,"looptype",iTween.LoopType.pingPong));

	}

	public void ShowGettingAnimation () {

		// Stops the looping pulse first so it does not fight the shrink to zero.
		iTween.Stop (this.newIcon.gameObject);
		iTween.ScaleTo (this.newIcon.gameObject, iTween.Hash ("x", 0, "y", 0, "islocal",true, "time",0.5f,"easetype",iTween.EaseType.easeInBack));

		this.gettingAnimation.SetActive (true);
	}

	public void SetOnClickFriendDelegate ( OnClickFriendDelegate _delegate ) {
		this.onClickFriendDelegate = _delegate;
	}

	public void OnClickFriend () {

		SoundUtils.PlayButtonSE ();



		Button button = this.GetComponentInChildren<Button> ();
		button.interactable = false;

		Hide ();

		// Hide has already run, so the receiver gets a button that is heading out and can no
		// longer be clicked.
		onClickFriendDelegate.Invoke (this);
	}
}
