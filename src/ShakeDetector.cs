/*
 * Reads Input.acceleration every frame and keeps a low-pass-filtered average of it. A large gap
 * between the raw reading and that average counts as a shake. On a shake it calls the registered
 * callback, if one is set, and ignores input for three seconds by way of a coroutine. Callers
 * register the callback through SetOnShakeDelegate.
 */
using UnityEngine;

/// <summary>
/// 端末が振られているかを検知するクラス
/// </summary>
public class ShakeDetector : MonoBehaviour
{
    // - メンバ定義

    public delegate void OnShakeDelegate();

    /// <summary>
    /// 加速度センサの更新間隔
    /// </summary>
    private const float accelerometerUpdateInterval = (1.0f / 60.0f);

    /// <summary>
    /// ローパス・フィルター作用を受ける時間数(秒)
    /// </summary>
    private const float lowPassKernelWidthInSeconds = 1.0f;

    /// <summary>
    /// 振られていることを検知する閾値
    /// </summary>
    private const float shakeDetectionThreshold = 2.0f * 2.0f;

    /// <summary>
    /// 加速度
    /// </summary>
    private Vector3 acceleration;

    /// <summary>
    /// 加速度の差分
    /// </summary>
    private Vector3 deltaAcceleration;

    /// <summary>
    /// (1/60) / 1 ≈ 0.0167, so each frame moves the filtered value about 1.7% of the way toward the
    /// raw reading.
    /// </summary>
    private float lowPassFilterFactor = accelerometerUpdateInterval / lowPassKernelWidthInSeconds;

    /// <summary>
    /// ローパスフィルタを適用した値
    /// </summary>
    private Vector3 lowPassValue = Vector3.zero;

    /// <summary>
    /// 振られていることを検知したときのディリゲート
    /// </summary>
    private OnShakeDelegate onShakeDelegate;

    /// <summary>
    /// 振られているかどうか
    /// </summary>
    private bool isOnShake;

    // - メンバメソッド実装

    // - Unityのコールバック

    void Start()
    {
        // ローパスフィルタを作用させた値を求める
        lowPassValue = Input.acceleration;
    }

    void Update()
    {
        // 振られている状態
        if (isOnShake)
        {
            // The filter is not updated during the pause, so it resumes from the value it held
            // when the shake was detected.
            return;
        }

        // 加速度を取得
        acceleration = Input.acceleration;

        // ローパスフィルタを作用させた値を求める
        lowPassValue = Vector3.Lerp(lowPassValue, acceleration, lowPassFilterFactor);

        // 加速度の差分を求める
        deltaAcceleration = acceleration - lowPassValue;

        // 加速度が閾値を超えたかどうか
        if (deltaAcceleration.sqrMagnitude >= shakeDetectionThreshold)
        {
            // The threshold is a squared length of 4, so the raw reading must differ from the
            // average by a magnitude of at least 2 (in g).
            isOnShake = true;
            // The flag is set before the callback runs, so frames during the next three seconds
            // return early.
            StartCoroutine(ResetShakeState());

            if (onShakeDelegate != null)
            {
                onShakeDelegate();
            }
        }
    }

    /// <summary>
    /// 振られている状態をリセットする
    /// </summary>
    private System.Collections.IEnumerator ResetShakeState()
    {
        // WaitForSeconds uses scaled time, so the pause lasts longer when Time.timeScale is below
        // 1.
        yield return new WaitForSeconds(3.0f);
        isOnShake = false;
    }

    /// <summary>
    /// 振られていることを検知したときのディリゲート
    /// </summary>
    public void SetOnShakeDelegate(OnShakeDelegate _delegate)
    {
        // Replaces any earlier callback; passing null stops notifications.
        onShakeDelegate = _delegate;
    }
}
