/*
 * Builds a character that slides in a straight line across the play area from one side to the
 * other and is destroyed if it reaches the far side before being cleared by five taps.
 */
using UnityEngine;

public class Chara1Behaivour : CharaBehaviour {

	protected override string GetImageName (){

		return "Textures/chara1";
	}

	/// <summary>
	/// 動き方の設定だよ
	/// </summary>
	protected override void Initialize (){
	
		clearThreshold = 5;

		//初期の左右位置
		int leftRight = (Random.value < 0.5 ? 1:-1);

		RectTransform rectTransform = this.GetComponent<RectTransform>();

		//初期x位置
		float xPos = (GameSceneManager.charaScreenRect.x - rectTransform.sizeDelta.x) * leftRight;

		
		// The random y keeps the whole sprite inside charaScreenRect vertically, and x is mirrored
		// by leftRight; e.g. with rect x 400 and width 100 it starts at 300 or -300.
		this.transform.localPosition = new Vector3(xPos,
		                                              GameSceneManager.charaScreenRect.y + Random.value * (GameSceneManager.charaScreenRect.height - rectTransform.sizeDelta.y),
		                                              0.0f);
		
		// The tween heads to -xPos, the mirrored side, over 10 seconds, and on arrival OnFailGet
		// removes the character.
		iTween.MoveTo(gameObject,iTween.Hash("islocal",true,
		                                     "time",10,	"x",-xPos,					"easeType",iTween.EaseType.linear, "oncomplete","OnFailGet"));
	
	}

}
