/*
 * Draws the creature as a custom UI graphic: one quad whose texture is swapped from per-motion
 * frame tables loaded out of Resources for the current type. Update advances an animation clock,
 * picks the frame and finishes an animation when the clock passes its last threshold. It also
 * steps the rect toward a target point and calls the move-end callback when it arrives. Touch
 * handlers record start and current drag points, which OnPopulateMesh uses to pull the quad's
 * corners, and a short tap starts an iTween squash-and-stretch. A type change runs shrink, texture
 * and colour reload, then expand, and ends with the change-type callback.
 */
using UnityEngine;
using UnityEngine.UI;

public class MoffunImage : Graphic {
	// 全アニメーション共通
	private const float ANIMATION_INTERVAL = 1.5f; // アニメーションの間隔
	private const float JUMP_ANIMATION_TIME = 0.5f;
	// 動く時のスピード
	private const float MOVE_SPEED_NORMAL = 30f;
	private const float MOVE_SPEED_HIGH = 100f;

	/// <summary>
	/// The callbacks stored from these delegate types are invoked directly when a rub is cancelled,
	/// a move arrives, eating ends, or a type change finishes.
	/// </summary>
	public delegate void OnRubDelegate();
	public delegate void OnMoveEndDelegate();
	public delegate void OnEatEndDelegate();
	public delegate void OnChangeTypeDelegate();
	private OnRubDelegate onRubDelegate;
	private OnMoveEndDelegate onMoveEndDelegate;
	private OnEatEndDelegate onEatEndDelegate;
	private OnChangeTypeDelegate onChangeTypeDelegate;

	/// <summary>
	/// -1 freezes Update entirely, 1 to 3 select fixed animation slots 4 to 6 and stop walking, and
	/// any other value uses the random idle choice.
	/// </summary>
	public int motionType = -1;

	[SerializeField]
	private Texture texture_;

	public override Texture mainTexture {
		get { return texture_; }
	}

	public Vector2 textureSize;
	public bool isTouching; // もふんをなでなでしている状態
	public bool isTouchCanceled; // もふんをなでなでしようとしたけど動かしたので処理をキャンセルされた状態
	public Vector2 touchStartPosition;
	public Vector2 touchMovePosition;

	// アニメーション関連
	private float[][] animationFrameTimeArray;
	private Texture2D[][] animationTextureArray;
	private Texture2D[][] animationItemTextureArray;
	/// <summary>
	/// Slot of the running animation: 0 to 3 idle, 4 to 6 fixed motions, 7 angry, 8 happy, 9
	/// eating.
	/// </summary>
	private int animationIndex;
	/// <summary>
	/// Set only for the turn animation (slot 3), half the time, to play its frames backwards.
	/// </summary>
	private bool isReverseAnimation;
	/// <summary>
	/// Seconds into the current animation. It can start negative to lengthen the idle pause.
	/// </summary>
	private float textureTime;
	private MoffunMomentAnimation momentAnimation;

	public RawImage itemRawImage;
	public FeedDish feedDish;
	public RawImage emotionRawImage;

	// 移動関連
	public Vector2 positionToMove;
	/// <summary>
	/// True while not walking. Update moves the rect only when this is false.
	/// </summary>
	public bool isMoveStop = true;
	private float moveSpeed = MOVE_SPEED_NORMAL;

	public bool isDead; // 死亡判定

	public GameObject evolutionParticle;

	/// <summary>
	/// Colour and scale are applied before textures load, and the overlay images and particle start
	/// hidden until an animation or evolution turns them on.
	/// </summary>
	protected override void Start() {
		SyncMaterialColor();
		SyncMoffunScale();
		LoadTexture();

		itemRawImage.gameObject.SetActive(false);
		emotionRawImage.gameObject.SetActive(false);
		evolutionParticle.SetActive(false);
		isTouching = false;
		isTouchCanceled = false;
	}

	/// <summary>
	/// Rebuilds all ten slots for MoffunDataUtils.moffunType, so calling it again after a type
	/// change swaps every frame set.
	/// </summary>
	private void LoadTexture() {
		animationFrameTimeArray = new float[10][];
		animationTextureArray = new Texture2D[10][];
		animationItemTextureArray = new Texture2D[10][];

		string typeDir = "Textures/moffun_animation/type" + MoffunDataUtils.moffunType + "/";
		string itemDir = "Textures/moffun_animation/";

		for(int i = 0; i < 10; ++i) {
			int frameCount;
			string baseName;
			string itemBaseName;
			bool isNormalType; // アニメーションの間隔にランダム性が必要かどうか
			float normalMinTime = 0.1f; // アニメーションの間隔にランダム性が必要な時の最低時間
			switch(i) {
			case 0:
				frameCount = 4;
				baseName = "action_normal_";
				itemBaseName = null;
				isNormalType = true;
				normalMinTime = 0.1f;
				break;
			case 1:
				if(MoffunDataUtils.moffunType == 0) {
					frameCount = 3;
				} else {
					frameCount = 0;
				}
				baseName = "action_uruuru01_";
				itemBaseName = null;
				isNormalType = true;
				normalMinTime = 0.5f;
				break;
			case 2:
				if(MoffunDataUtils.moffunType == 0) {
					frameCount = 3;
				} else {
					frameCount = 0;
				}
				baseName = "action_kyoton01_";
				itemBaseName = null;
				isNormalType = true;
				normalMinTime = 0.2f;
				break;
			case 3:
				frameCount = 13;
				baseName = "action_turn_";
				itemBaseName = null;
				isNormalType = true;
				normalMinTime = 0.1f;
				break;
			case 4:
				frameCount = 2;
				baseName = "action_smart01_";
				itemBaseName = "action_smart02_";
				isNormalType = false;
				break;
			case 5:
				frameCount = 2;
				baseName = "action_study01_";
				itemBaseName = "action_study02_";
				isNormalType = false;
				break;
			case 6:
				frameCount = 2;
				baseName = "action_sleepy01_";
				itemBaseName = "action_sleepy02_";
				isNormalType = false;
				break;
			case 7:
				frameCount = 2;
				baseName = "action_angry01_";
				itemBaseName = null;
				isNormalType = false;
				break;
			case 8:
				frameCount = 2;
				baseName = "action_happy01_";
				itemBaseName = null;
				isNormalType = false;
				break;
			default:
				frameCount = 6;
				baseName = "action_mog_";
				itemBaseName = null;
				isNormalType = false;
				break;
			}
			// Frame "2" is loaded only to test whether this type has the animation. A null slot is
			// later skipped by ResetAnimationIndex.
			Texture2D texture = Resources.Load<Texture2D>(typeDir + baseName + "2");
			if(texture == null) {
				animationFrameTimeArray[i] = null;
				animationTextureArray[i] = null;
				animationItemTextureArray[i] = null;
			} else {
				animationFrameTimeArray[i] = new float[frameCount];
				animationTextureArray[i] = new Texture2D[frameCount];
				if(itemBaseName == null) {
					animationItemTextureArray[i] = null;
				} else {
					animationItemTextureArray[i] = new Texture2D[frameCount];
				}

				for(int j = 0; j < frameCount; ++j) {
					if(isNormalType) {
						// Idle variants hold frame 0 until 1.5 s, then step by normalMinTime. For
						// slot 0 (4 frames, 0.1) the thresholds are 1.5, 1.6, 1.7, 1.8, so the
						// animation ends at 1.8 s.
						animationFrameTimeArray[i][j] = ANIMATION_INTERVAL + j * normalMinTime;
					} else {
						// Other animations split 1.5 s evenly: two frames end at 0.75 and 1.5, and
						// the six eating frames end every 0.25 s.
						animationFrameTimeArray[i][j] = (j + 1) * ANIMATION_INTERVAL / frameCount;
					}
					if(isNormalType) {
						if(j == 0) {
							// Every idle variant opens on the plain normal pose, so switching
							// between variants does not jump.
							animationTextureArray[i][j] = Resources.Load<Texture2D>(typeDir + "action_normal_1");
						} else {
							animationTextureArray[i][j] = Resources.Load<Texture2D>(typeDir + baseName + (j + 1));
						}
					} else {
						animationTextureArray[i][j] = Resources.Load<Texture2D>(typeDir + baseName + (j + 1));
					}
					if(itemBaseName != null) {
						animationItemTextureArray[i][j] = Resources.Load<Texture2D>(itemDir + itemBaseName + (j + 1));
					}
				}
			}
		}
		ResetAnimationIndex();
	}

	public void SyncMaterialColor() {
		float r = 1f;
		float g = 1f;
		float b = 1f;
		// Types that keep their colour draw with white; others use the stored 0 to 255 RGB scaled
		// to 0 to 1.
		if(!MoffunDataUtils.IsMoffunTypeNotChangeColor(MoffunDataUtils.moffunType)) {
			r = MoffunDataUtils.moffunColorRed / 255f;
			g = MoffunDataUtils.moffunColorGreen / 255f;
			b = MoffunDataUtils.moffunColorBlue / 255f;
		}
		material.SetColor("_Color", new Color(r, g, b));
	}

	public void SyncMoffunScale() {
		rectTransform.localScale = new Vector3(MoffunDataUtils.moffunScale, MoffunDataUtils.moffunScale, 1f);
	}

	// アニメーションのインデックスをリセットする｡
	public void SetMotionType(int _motionType) {
		motionType = _motionType;
		momentAnimation = MoffunMomentAnimation.None;
		ResetAnimationIndex();
	}

	public void OnEat() {
		momentAnimation = MoffunMomentAnimation.Mog;
		ResetAnimationIndex();
	}

	/// <summary>
	/// Picks the next slot and zeroes the clock. A pending moment animation takes priority over
	/// motionType.
	/// </summary>
	private void ResetAnimationIndex() {
		isReverseAnimation = false;
		textureTime = 0f;

		if(momentAnimation == MoffunMomentAnimation.None) {
			switch(motionType) {
			case 1:
				animationIndex = 4;
				break;
			case 2:
				animationIndex = 5;
				break;
			case 3:
				animationIndex = 6;
				break;
			case 0:
			case 4:
			default:
				float rnd;
				// For type 0, rnd in [0,1) gives slot 0 60%, turn 20%, slot 1 10%, slot 2 10%.
				// Other types scale rnd to [0,0.8), giving slot 0 75% and turn 25% only.
				if(MoffunDataUtils.moffunType == 0) {
					rnd = Random.value;
				} else {
					rnd = Random.value * 0.8f;
				}
				if(rnd < 0.6f) {
					animationIndex = 0;
				} else if(rnd < 0.8f) {
					animationIndex = 3;
					isReverseAnimation = Random.value < 0.5f;
				} else if(rnd < 0.9f) {
					animationIndex = 1;
				} else {
					animationIndex = 2;
				}
				// 通常アニメーションのインターバルをランダムにする
				float r = Random.value * 5;
				textureTime -= r;
				break;
			}
		} else {
			switch(momentAnimation) {
			case MoffunMomentAnimation.Angry:
				animationIndex = 7;
				break;
			case MoffunMomentAnimation.Happy:
				animationIndex = 8;
				break;
			case MoffunMomentAnimation.Mog:
			default:
				animationIndex = 9;
				break;
			}
		}

		// If the chosen slot has no textures, choose again. Before LoadTexture the arrays are null
		// and this check is skipped.
		if(animationTextureArray != null && animationTextureArray[animationIndex] == null) {
			ResetAnimationIndex();
		}
	}

	private void Update() {
		if(isDead || motionType < 0) {
			return; // もふんアニメーションフレームの変更を止める
		}

		// なでなでしたら動きを止める
		if(isTouching) {
			SetVerticesDirty();
		} else {
			if(!isMoveStop) {
				// Walking happens only in idle motion and never while eating.
				if(motionType != 1
				   && motionType != 2
				   && motionType != 3
				   && momentAnimation != MoffunMomentAnimation.Mog) {
					// 移動させる
					var moveVector = positionToMove - rectTransform.anchoredPosition;
					// At speed 30 and a 0.02 s frame the step is 0.6 units. Once the remaining
					// distance is within one step, the rect snaps to the target so it never
					// overshoots.
					if(moveVector.magnitude > moveSpeed * Time.deltaTime) {
						rectTransform.anchoredPosition += moveVector.normalized * moveSpeed * Time.deltaTime;
					} else {
						rectTransform.anchoredPosition = positionToMove;
						isMoveStop = true;
						onMoveEndDelegate();
					}
				}
			}
		}

		if(animationTextureArray == null) {
			return;
		}

		// アニメーションのインデックスを進める
		textureTime += Time.deltaTime;
        int animationFrameIndex = 0;
		if(animationTextureArray[animationIndex] != null) {
			animationFrameIndex = animationTextureArray[animationIndex].Length;
	        for(int i = 0; i < animationFrameTimeArray[animationIndex].Length; ++i) {
	            if(textureTime < animationFrameTimeArray[animationIndex][i]) {
	                animationFrameIndex = i;
	                break;
	            }
	        }
		}

		// A finished animation ends any moment animation (eating also fires its callback), then a
		// new slot is chosen and starts at frame 0.
		if(animationTextureArray[animationIndex] == null
		   || animationFrameIndex >= animationTextureArray[animationIndex].Length) {
			if(momentAnimation == MoffunMomentAnimation.Mog) { // むぐむぐアニメーション終了
				onEatEndDelegate();
			}
			if(momentAnimation != MoffunMomentAnimation.None) {
				momentAnimation = MoffunMomentAnimation.None;
			}
			ResetAnimationIndex();
			animationFrameIndex = 0;
		}

		// actionを更新する
		Texture2D frameTexture;
		// Reverse play keeps frame 0 first and then walks the rest backwards: with 13 frames,
		// index 1 shows frame 12 and index 12 shows frame 1.
		if(isReverseAnimation) {
			if(animationFrameIndex == 0) {
				frameTexture = animationTextureArray[animationIndex][0];
			} else {
				frameTexture = animationTextureArray[animationIndex][animationTextureArray[animationIndex].Length - 1 - (animationFrameIndex - 1)];
			}
		} else {
			if(animationTextureArray.Length <= animationIndex || animationTextureArray[animationIndex].Length <= animationFrameIndex) {
				return;
			}
			frameTexture = animationTextureArray[animationIndex][animationFrameIndex];
		}

		// Work happens only on a frame change: the material is refreshed, the item overlay follows
		// the same frame index, and during eating the feed dish is told the frame number.
		if(texture_ != frameTexture) {
			texture_ = frameTexture;
			SetMaterialDirty();
			if(animationItemTextureArray[animationIndex] == null) {
				itemRawImage.gameObject.SetActive(false);
			} else {
				itemRawImage.gameObject.SetActive(true);
				itemRawImage.texture = animationItemTextureArray[animationIndex][animationFrameIndex];
				itemRawImage.rectTransform.anchoredPosition = new Vector2(
					(animationIndex == 7 || animationIndex == 8) ? 14 : 0,
					0
				);
			}
			if(momentAnimation == MoffunMomentAnimation.Mog) {
				feedDish.SetFeedSprite(animationFrameIndex);
			}
		}
	}

	/// <summary>
	/// On-screen size: texture size times the current rect scale, which includes the jump squash.
	/// </summary>
	public Vector2 GetSize() {
		return new Vector2(textureSize.x * rectTransform.localScale.x, textureSize.y * rectTransform.localScale.y);
	}

	/// <summary>
	/// The position is relative to the creature's bottom-left corner. A rub starts only strictly
	/// inside the scaled rect. During a rub, a jump of more than 30 units between samples ends it
	/// and fires the rub callback, and isTouchCanceled then ignores input until the touch ends.
	/// </summary>
	public void OnTouchMoffun(Vector2 positionBaseMoffunLeftBottom) {
		if(isTouchCanceled) {
			return;
		}

		if(isTouching) {
			if(Vector2.Distance(touchMovePosition, positionBaseMoffunLeftBottom) > MOVE_SPEED_NORMAL) {
				isTouching = false;
				isTouchCanceled = true;
				onRubDelegate();

			} else {
				touchMovePosition = positionBaseMoffunLeftBottom;
			}
		} else {
			if(positionBaseMoffunLeftBottom.x > 0 && positionBaseMoffunLeftBottom.x < textureSize.x * rectTransform.localScale.x
			    && positionBaseMoffunLeftBottom.y > 0 && positionBaseMoffunLeftBottom.y < textureSize.y * rectTransform.localScale.y) {
				isTouching = true;
				isTouchCanceled = false;
				touchStartPosition = positionBaseMoffunLeftBottom;
				touchMovePosition = positionBaseMoffunLeftBottom;
			}
		}
		SetVerticesDirty();
	}

	public void OnTouchMoffunEnded(Vector2 positionBaseMoffunLeftBottom) {
		isTouching = false;
		isTouchCanceled = false;
		SetVerticesDirty();
		// Release within 10 units of the start point counts as a tap and plays the jump.
		if((touchStartPosition - positionBaseMoffunLeftBottom).magnitude < 10f) {
			// Drives a 0 to 1 value over 0.5 s into OnMoffunJump, with completion calling
			// OnMoffunJumpComplete.
			iTween.ValueTo(gameObject, iTween.Hash(
				"name", "jumpAnimation",
				"from", 0f,
				"to", 1f,
				"time", JUMP_ANIMATION_TIME,
				"onupdatetarget", gameObject,
				"onupdate", "OnMoffunJump",
				"oncompletetarget", gameObject,
				"oncomplete", "OnMoffunJumpComplete"
			));
		}
	}

	// ジャンプアニメーション
	private void OnMoffunJump(float value) {
		float period1 = 1f / 6; // 1回目の前半で伸びる
		float period2 = 1f / 3; // 1回目の後半で縮む
		float period3 = 1f / 2; // 2回目の前半で縮む
		float scaleX;
		float scaleY;
		if(value < period1) { // 1回目の前半
			var t = value / period1;
			scaleX = 1.0f + t * 0.1f;
			scaleY = 1.0f - t * 0.1f;
		} else if(value < period2) { // 1回目の後半
			var t = (value - period1) / period1;
			scaleX = 1.1f - t * 0.2f;
			scaleY = 0.9f + t * 0.2f;
		} else if(value < period3) { // 2回目の前半
			var t = (value - period2) / (1f / 6);
			scaleX = 0.9f + t * 0.1f;
			scaleY = 1.1f - t * 0.1f;
		} else {
			scaleX = 1f;
			scaleY = 1f;
		}
		rectTransform.localScale = new Vector3(scaleX * MoffunDataUtils.moffunScale, scaleY * MoffunDataUtils.moffunScale, 1f);
	}

	private void OnMoffunJumpComplete() {
		// Forces the final value so the scale lands exactly on the base scale even if the last
		// update fell short.
		OnMoffunJump(1f);
	}

	public void SetOnRubDelegate(OnRubDelegate _delegate) {
		onRubDelegate = _delegate;
	}
	public void SetOnMoveEndDelegate(OnMoveEndDelegate _delegate) {
		onMoveEndDelegate = _delegate;
	}

	public void SetOnEatEndDelegate(OnEatEndDelegate _delegate) {
		onEatEndDelegate = _delegate;
	}

	public void SetOnChangeTypeDelegate(OnChangeTypeDelegate _delegate) {
		onChangeTypeDelegate = _delegate;
	}

	// もふんが動く位置を設定するメソッド
	public void SetMoffunMovePosition() {
		var beforeSize = GetSize();
		// 左右
		float lx = -Utils.CANVAS_HEIGHT * Screen.width / Screen.height / 2 + beforeSize.x * 0.3f;
		float rx = Utils.CANVAS_HEIGHT * Screen.width / Screen.height / 2 - beforeSize.x * 0.3f;
		// 上下
		float by = -568f;
		float ty = Mathf.Min(Utils.MOTION_RECT_HEIGHT - 568f, 568f - beforeSize.y);
		SetMoffunMovePosition(new Vector2(lx + Random.value * (rx - lx), by + Random.value * (ty - by)));
	}
	/// <summary>
	/// Starts walking toward the point at 30 units/s, or 100 when isHighSpeed is set.
	/// </summary>
	public void SetMoffunMovePosition(Vector2 _positionToMove, bool isHighSpeed = false) {
		isMoveStop = false;
		positionToMove = _positionToMove;

		if(isHighSpeed) {
			moveSpeed = MOVE_SPEED_HIGH;
		} else {
			moveSpeed = MOVE_SPEED_NORMAL;
		}
	}

	// 四角形を描画するところ
	protected override void OnPopulateMesh(UnityEngine.UI.VertexHelper vh) {
		vh.Clear();

		var size = GetSize();
		float dx; // -1～1を指定します。
		float dy; // -1～1を指定します。
		// The drag offset is divided by the size and clamped to [-1, 1]. Offsets within one size
		// keep their ratio.
		if(Mathf.Abs(touchMovePosition.x - touchStartPosition.x) > size.x) {
			dx = (touchMovePosition.x - touchStartPosition.x) / size.x;
			if(dx > 0) {
				dx = 1;
			} else {
				dx = -1;
			}
		} else {
			dx = (touchMovePosition.x - touchStartPosition.x) / size.x;
		}
		if(Mathf.Abs(touchMovePosition.y - touchStartPosition.y) > size.y) {
			dy = (touchMovePosition.y - touchStartPosition.y) / size.y;
			if(dy > 0) {
				dy = 1;
			} else {
				dy = -1;
			}
		} else {
			dy = (touchMovePosition.y - touchStartPosition.y) / size.y;
		}
		// 描画の係数
		var moveXPower = textureSize.x * Mathf.Abs(dx) * ((1 / (1 + Mathf.Pow(MOVE_SPEED_HIGH, -dx))) - 0.5f);
		var moveYPower = textureSize.y * Mathf.Abs(dy) * ((1 / (1 + Mathf.Pow(MOVE_SPEED_HIGH, -dy))) - 0.5f);

		// Grab point as a 0 to 1 fraction of the size, clamped to the quad.
		float tx = touchStartPosition.x / size.x;
		float ty = touchStartPosition.y / size.y;
		if(tx < 0) {
			tx = 0;
		} else if(tx > 1) {
			tx = 1;
		}
		if(ty < 0) {
			ty = 0;
		} else if(ty > 1) {
			ty = 1;
		}

		// 左上
		var vertexTopLeft = UIVertex.simpleVert;
		if(isTouching) {
			// Grabbing the top-left corner (tx 0, ty 1) gives this corner weight 1 on both axes,
			// while the bottom-right weights are 0, so that corner stays put.
			float lt_rt_change = (1 - tx) * (ty > 0.5 ? 1 : ty * 2);
			float lt_lb_change = ((tx < 0.5 ? 1 : (1 - tx) * 2) * ty);
			float px = -textureSize.x / 2 + moveXPower * lt_rt_change;
			float py = textureSize.y + moveYPower * lt_lb_change;
			vertexTopLeft.position = new Vector3(px, py, 0); // 座標の指定
		} else {
			vertexTopLeft.position = new Vector3(-textureSize.x / 2, textureSize.y, 0); // 座標の指定
		}
		vertexTopLeft.uv0 = new Vector2(0, 1);
		// 右上
		var vertexTopRight = UIVertex.simpleVert;
		if(isTouching) {
			float lt_rt_change = tx * (ty > 0.5 ? 1 : ty * 2);
			float rt_rb_change = ((tx > 0.5 ? 1 : tx * 2) * ty);
			float px = textureSize.x / 2 + moveXPower * lt_rt_change;
			float py = textureSize.y + moveYPower * rt_rb_change;
			vertexTopRight.position = new Vector3(px, py, 0); // 座標の指定
		} else {
			vertexTopRight.position = new Vector3(textureSize.x / 2, textureSize.y, 0); // 座標の指定
		}
		vertexTopRight.uv0 = new Vector2(1, 1);
		// 右下
		var vertexBottomRight = UIVertex.simpleVert;
		if(isTouching) {
			float rt_rb_change = tx * (ty < 0.5 ? 1 : (1 - ty) * 2);
			float lb_rb_change = ((tx > 0.5 ? 1 : tx * 2) * (1 - ty));
			float px = textureSize.x / 2 + moveXPower * rt_rb_change;
			float py = 0 + moveYPower * lb_rb_change;
			vertexBottomRight.position = new Vector3(px, py, 0); // 座標の指定
		} else {
			vertexBottomRight.position = new Vector3(textureSize.x / 2, 0, 0); // 座標の指定
		}
		vertexBottomRight.uv0 = new Vector2(1, 0);
		// 左下
		var vertexBottomLeft = UIVertex.simpleVert;
		if(isTouching) {
			float lt_lb_change = (1 - tx) * (ty < 0.5 ? 1 : (1 - ty) * 2);
			float lb_rb_change = ((tx < 0.5 ? 1 : (1 - tx) * 2) * (1 - ty));
			float px = -textureSize.x / 2 + moveXPower * lt_lb_change;
			float py = 0 + moveYPower * lb_rb_change;
			vertexBottomLeft.position = new Vector3(px, py, 0); // 座標の指定
		} else {
			vertexBottomLeft.position = new Vector3(-textureSize.x / 2, 0, 0); // 座標の指定
		}
		vertexBottomLeft.uv0 = new Vector2(0, 0);

		// 対角線で三角形を作るが、拡大処理によって頂点の位置が入れ替わるため、描画順も分ける
		var isGrabRight = tx > 0.5;
		var isGrabTop = ty > 0.5;
		// AddUIVertexQuad splits along vertex 0 to vertex 2. Grabbing top-right or bottom-left
		// uses the BR–TL diagonal, and the other cases use BL–TR.
		if(isGrabRight ^ isGrabTop) {
			vh.AddUIVertexQuad(new UIVertex[] { vertexBottomRight, vertexTopRight, vertexTopLeft, vertexBottomLeft });
		} else {
			vh.AddUIVertexQuad(new UIVertex[] { vertexBottomLeft, vertexBottomRight, vertexTopRight, vertexTopLeft });
		}
	}

	/// <summary>
	/// Coroutine that rebuilds the mesh after a one-second wait.
	/// </summary>
	System.Collections.IEnumerator SetDirty() {
		yield return new WaitForSeconds(1f);
		SetVerticesDirty();
	}

	/// <summary>
	/// The emotion plays its two frames over 1.5 s. The end-of-animation check in Update then
	/// clears it and returns to motionType.
	/// </summary>
	public void ShowEmotion(bool isHappy) {
		if(isHappy) {
			momentAnimation = MoffunMomentAnimation.Happy;
		} else {
			momentAnimation = MoffunMomentAnimation.Angry;
		}
		ResetAnimationIndex();
	}

	/// <summary>
	/// Stores the new type first so the later texture reload uses it. Walking stops, the particle
	/// is turned off and on to restart it, and the creature shrinks to 0.1 over 1.5 s.
	/// </summary>
	public void ChangeMoffunType(bool isRestoreToNormal) {
		MoffunDataUtils.moffunType = isRestoreToNormal ? 0 : MoffunDataUtils.GetEvolutionMoffunType();
		isMoveStop = true;
		evolutionParticle.SetActive(false);
		evolutionParticle.SetActive(true);
		iTween.ScaleTo(gameObject, iTween.Hash(
			"x", 0.1f,
			"y", 0.1f,
			"time", ANIMATION_INTERVAL,
			"easetype", iTween.EaseType.linear,
			"oncompletetarget", gameObject,
			"oncomplete", "OnCompleteShrinkAnimation"
		));
	}

	/// <summary>
	/// Reloads frames and colour for the current type. Scale is not touched here.
	/// </summary>
	public void OnChangeMoffunType() {
		LoadTexture();

		SyncMaterialColor();
	}

	/// <summary>
	/// Swaps textures while the creature is smallest, then grows back to the stored scale.
	/// </summary>
	private void OnCompleteShrinkAnimation() {
		OnChangeMoffunType();

		iTween.ScaleTo(gameObject, iTween.Hash(
			"x", MoffunDataUtils.moffunScale,
			"y", MoffunDataUtils.moffunScale,
			"time", ANIMATION_INTERVAL,
			"easetype", iTween.EaseType.linear,
			"oncompletetarget", gameObject,
			"oncomplete", "OnCompleteExpandAnimation"
		));
	}

	/// <summary>
	/// Resumes walking toward the previous target and reports that the change is done.
	/// </summary>
	private void OnCompleteExpandAnimation() {
		isMoveStop = false;

		onChangeTypeDelegate();
	}
}
