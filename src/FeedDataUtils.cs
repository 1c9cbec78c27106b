/*
 * Maps each FeedType to its shop icon, dish animation frames, display name, explanation and price
 * through static lookups. Debug variants share the icon and frames of their normal counterpart but
 * have their own names and cost 1. Any type not named in a switch falls through to the blue carrot
 * assets and text.
 */
using UnityEngine;

public class FeedDataUtils  {

	/// <summary>
	/// The shop table builds its rows by casting 0 through FEED_NUM - 1 to FeedType, so the enum
	/// values at those positions decide what is listed.
	/// </summary>
	public const int FEED_NUM = 4;

	/// <summary>
	/// Resources.Load returns null when nothing exists at the chosen path.
	/// </summary>
	public static Texture2D GetFeedTexture (FeedType feedType){

		string texturePath;

		switch (feedType) {
		case FeedType.FeedTypeEvolution:
		case FeedType.FeedTypeEvolution_ForDebug:
			texturePath = "Textures/ico_feed_carrot_w";
			break;
		case FeedType.FeedTypeWhiteCarrot:
		case FeedType.FeedTypeWhiteCarrot_ForDebug:
			texturePath = "Textures/ico_feed_carrot_w";
			break;
		case FeedType.FeedTypeRedCarrot:
		case FeedType.FeedTypeRedCarrot_ForDebug:
			texturePath = "Textures/ico_feed_carrot_r";
			break;
		case FeedType.FeedTypeGreenCarrot:
		case FeedType.FeedTypeGreenCarrot_ForDebug:
			texturePath = "Textures/ico_feed_carrot_g";
			break;
		default:
			texturePath = "Textures/ico_feed_carrot_b";
			break;
		}

		return Resources.Load<Texture2D>(texturePath);

	}

	/// <summary>
	/// LoadAll returns every sprite sliced from the one texture as an array; FeedDish shows element
	/// 0 first and indexes it to step the eating frames.
	/// </summary>
	public static Sprite[] GetFeedSpriteArray (FeedType feedType){
		
		string texturePath;
		
		switch (feedType) {
		case FeedType.FeedTypeEvolution:
		case FeedType.FeedTypeEvolution_ForDebug:
			texturePath = "Textures/moffun_animation/action_item_w";
			break;
		case FeedType.FeedTypeWhiteCarrot:
		case FeedType.FeedTypeWhiteCarrot_ForDebug:
			texturePath = "Textures/moffun_animation/action_item_w";
			break;
		case FeedType.FeedTypeRedCarrot:
		case FeedType.FeedTypeRedCarrot_ForDebug:
			texturePath = "Textures/moffun_animation/action_item_r";
			break;
		case FeedType.FeedTypeGreenCarrot:
		case FeedType.FeedTypeGreenCarrot_ForDebug:
			texturePath = "Textures/moffun_animation/action_item_g";
			break;
		default:
			texturePath = "Textures/moffun_animation/action_item_b";
			break;
		}
		
		return Resources.LoadAll<Sprite>(texturePath);
		
	}
	

	/// <summary>
	/// Unlike the asset lookups, each debug type here has its own distinct name, and the default
	/// branch supplies the blue carrot name.
	/// </summary>
	public static string GetFeedName (FeedType feedType){
	
		switch (feedType) {
		case FeedType.FeedTypeEvolution:
			return "進化にんじん";
		case FeedType.FeedTypeEvolution_ForDebug:
			return "テスト用進化にんじん";
		case FeedType.FeedTypeWhiteCarrot_ForDebug:
			return "テスト用白いにんじん";
		case FeedType.FeedTypeRedCarrot_ForDebug:
			return "テスト用赤いにんじん";
		case FeedType.FeedTypeGreenCarrot_ForDebug:
			return "テスト用緑色のにんじん";
		case FeedType.FeedTypeBlueCarrot_ForDebug:
			return "テスト用青いにんじん";
		case FeedType.FeedTypeWhiteCarrot:
			return "白いにんじん";
		case FeedType.FeedTypeRedCarrot:
			return "赤いにんじん";
		case FeedType.FeedTypeGreenCarrot:
			return "緑色のにんじん";
		default:
			return "青いにんじん";
		}
	}
	
	/// <summary>
	/// Evolution and its debug variant share one explanation, while each other debug type has its
	/// own.
	/// </summary>
	public static string GetFeedExplanation (FeedType feedType){
		
		switch (feedType) {
		case FeedType.FeedTypeEvolution:
		case FeedType.FeedTypeEvolution_ForDebug:
			return "モッフンが１時間だけ進化します";
		case FeedType.FeedTypeWhiteCarrot_ForDebug:
			return "白いにんじんの10倍の効果あります";
		case FeedType.FeedTypeRedCarrot_ForDebug:
			return "赤いにんじんの10倍の効果あります";
		case FeedType.FeedTypeGreenCarrot_ForDebug:
			return "緑色のにんじんの10倍の効果あります";
		case FeedType.FeedTypeBlueCarrot_ForDebug:
			return "青いにんじんの10倍の効果あります";
		case FeedType.FeedTypeWhiteCarrot:
			return "モッフンが少し白くなります";
		case FeedType.FeedTypeRedCarrot:
			return "モッフンが少し赤くなります";
		case FeedType.FeedTypeGreenCarrot:
			return "モッフンが少し緑色になります";
		default:
			return "モッフンが少し青くなります";
		}
	}

	/// <summary>
	/// Any debug type costs 1, evolution costs 500, and every other type costs 100; e.g.
	/// FeedTypeBlueCarrot matches neither branch and returns 100.
	/// </summary>
	public static int GetFeedPrice (FeedType feedType) {

		if (feedType == FeedType.FeedTypeWhiteCarrot_ForDebug ||
		    feedType == FeedType.FeedTypeRedCarrot_ForDebug ||
		    feedType == FeedType.FeedTypeGreenCarrot_ForDebug ||
		    feedType == FeedType.FeedTypeBlueCarrot_ForDebug ||
		    feedType == FeedType.FeedTypeEvolution_ForDebug){
			return 1;
		}
		else if (feedType == FeedType.FeedTypeEvolution){
			return 500;
		}
		
		return 100;
	}
}
