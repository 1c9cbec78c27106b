/*
 * Builds a character that crosses the play area horizontally in a straight line while its first
 * child image bobs up or down, clearing after three taps.
 */
using UnityEngine;

public class Chara2Behaivour : CharaBehaviour {
	
	//位置移動量
	private const int	MOVE_AMOUNT_Y = 40;


	protected override string GetImageName (){
		return "Textures/chara2";
	}
	
	/// <summary>
	/// 動き方の設定だよ
	/// </summary>
	protected override void Initialize (){
		
		clearThreshold = 3;
		
		//初期の左右位置
		int leftRight = (Random.value < 0.5 ? 1:-1);

		//初期の上下位置
		int upDown = (Random.value < 0.5 ? 1:-1);
		
		RectTransform rectTransform = this.GetComponent<RectTransform>();
		
		//初期x位置
		float xPos = (GameSceneManager.charaScreenRect.x - rectTransform.sizeDelta.x) * leftRight;
				
		// The base y is shifted by MOVE_AMOUNT_Y when upDown is -1, and the random range shrinks
		// by the same amount, so the 40-unit bob stays inside charaScreenRect; e.g. upDown -1
		// places the base between rect y + 40 and rect y + height - size.y.
		this.transform.localPosition = new Vector3(xPos,
		                                           GameSceneManager.charaScreenRect.y + (upDown == 1 ? 0:MOVE_AMOUNT_Y) + Random.value * (GameSceneManager.charaScreenRect.height - rectTransform.sizeDelta.y - MOVE_AMOUNT_Y),
		                                           0.0f);
		
		iTween.MoveTo(gameObject,iTween.Hash("islocal",true,
		                                     "time",10,	"x", -xPos,					"easeType",iTween.EaseType.linear, "oncomplete","OnFailGet"));
		// Only the first child bobs, pingponging its local y toward MOVE_AMOUNT_Y * upDown each
		// second, while the parent tween above handles the crossing and the fail callback.
		iTween.MoveTo(transform.GetChild(0).gameObject,iTween.Hash("islocal", true,
		                                                           "time",1,
		                                                           "y", MOVE_AMOUNT_Y * upDown,
		                                                           "loopType",iTween.LoopType.pingPong,
		                                                           "easeType",iTween.EaseType.easeInOutSine));
		
	}
}
