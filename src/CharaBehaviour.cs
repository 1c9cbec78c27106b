/*
 * Base class for tappable characters: Start loads the subclass's sprite into the child Image, then
 * lets the subclass set clearThreshold and its movement. A tap plays a short pulse, and only when
 * the pulse ends is the tap counted; reaching clearThreshold destroys the character.
 */
using UnityEngine;
using UnityEngine.UI;


public abstract class CharaBehaviour : MonoBehaviour {

	protected int clearThreshold;
	protected int tapCount;

	private Image charaImage;

	// Use this for initialization
	private void Start () {

		charaImage = this.GetComponentInChildren<Image>();
		charaImage.sprite = Resources.Load<Sprite>(GetImageName());
		
		Initialize();
	}
	
	// Update is called once per frame
	private void Update () {
	
	}
	
	/// <summary>
	/// Grows to 1.1 over 0.1s, then a second tween delayed by 0.1s shrinks back to 1 and calls
	/// OnClickCharaComplete on this object, so each tap counts 0.2s after the click.
	/// </summary>
	public void OnClickChara(){
		
		iTween.ScaleTo(charaImage.gameObject,iTween.Hash("x",1.1,
		                                         "y",1.1,
		                                         "time",0.1,
		                                         "easetype",iTween.EaseType.linear));
		iTween.ScaleTo(charaImage.gameObject,iTween.Hash("x",1,
		                                         "y",1,
		                                         "delay",0.1,
		                                         "time",0.1,
		                                         "easetype",iTween.EaseType.linear,
		                                         "oncompletetarget", gameObject,    "oncomplete","OnClickCharaComplete"));

	}


	public void OnClickCharaComplete(){
	
		tapCount++;
		
		//クリア
		if(tapCount == clearThreshold){
			
			Destroy(gameObject);
		}
	
	}

	protected abstract string GetImageName();

	protected abstract void Initialize();

	

	/// <summary>
	/// Called by name from the subclasses' movement tween oncomplete, so its name must stay in step
	/// with those strings.
	/// </summary>
	protected void OnFailGet(){
		Destroy(gameObject);
	}

}
