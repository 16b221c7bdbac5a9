/*
 * Counts collisions with screen edges, reported by outside calls to the four Touch methods, and
 * vibrates on each counted or arming touch. Without round-trip mode, every call adds one. With
 * round-trip mode on an axis, a touch of one edge only arms a flag. A touch of the opposite edge
 * then clears it and counts, so one count means one trip across the screen. The start flags choose
 * which edge arms.
 */
using DG.Tweening;
using Pelraro.UI;
using UniRx;
using UnityEngine;

namespace Pelraro.Counter
{
    public class CollideScreenEdgeCounter : AbstractCounter
    {
        /// <summary>
        /// 上下に衝突したらカウントする設定にするための引数
        /// </summary>
        [SerializeField, Tooltip("上下に衝突したらカウントする")] 
        private bool topAndBottom = false;
        /// <summary>
        /// 左右に衝突したらカウントする設定にするための引数
        /// </summary>
        [SerializeField, Tooltip("左右に衝突したらカウントする")] 
        private bool leftAndRight = false;
        [SerializeField, Tooltip("上下衝突のカウントを往復で行う")] 
        private bool roundTripVertical = false;
        [SerializeField, Tooltip("上下衝突の開始方向")] 
        private bool startTop = false;
        [SerializeField, Tooltip("左右衝突のカウントを往復で行う")] 
        private bool roundTripHorizontal = false;
        [SerializeField, Tooltip("左右衝突の開始方向")] 
        private bool startLeft = false;

        /// <summary>
        /// トップに触れた判定を持つフラグ
        /// </summary>
        private bool IsTouchTop { get; set; } = false;
        /// <summary>
        /// ボトムに触れた判定を持つフラグ
        /// </summary>
        private bool IsTouchBottom { get; set; } = false;
        /// <summary>
        /// レフトに触れた判定を持つフラグ
        /// </summary>
        private bool IsTouchLeft { get; set; } = false;
        /// <summary>
        /// ライトに触れた判定を持つフラグ
        /// </summary>
        private bool IsTouchRight { get; set; } = false;

        /// <summary>
        /// Both values go to Vibrator.VibrationDefault on every vibration; which one takes effect
        /// depends on that method.
        /// </summary>
        [SerializeField]
        private int iOSVibrateNum = 1003;
        [SerializeField]
        private int AndroidVibrateTime = 50;
        
        /// <summary>
        /// 上端、下端に触れた場合の処理
        /// </summary>
        public void TouchTop()
        {
            // Example with roundTripVertical on and startTop false: TouchTop arms IsTouchTop and
            // vibrates without counting. Repeated TouchTop calls, or a TouchBottom before any top
            // touch, return silently. The next TouchBottom clears the flag and counts.
            if (roundTripVertical)
            {
                // When startTop is true the roles flip: TouchBottom arms, and this branch consumes
                // that flag and falls through to the count.
                if (startTop && IsTouchBottom)
                {
                    IsTouchBottom = false;
                }
                else if (!startTop && !IsTouchTop)
                {
                    IsTouchTop = true;
                    Vibrator.VibrationDefault(iOSVibrateNum, AndroidVibrateTime);
                    return;
                }
                else
                {
                    // Ignored touch: no count and no vibration.
                    return;
                }
            }

            // The base class's polling sequence sees each increment and completes once the count
            // exceeds EndCount.
            Count.Value++;
            Vibrator.VibrationDefault(iOSVibrateNum, AndroidVibrateTime);
        }

        public void TouchBottom()
        {
            if (roundTripVertical)
            {
                if (!startTop && IsTouchTop)
                {
                    IsTouchTop = false;
                }
                else if (startTop && !IsTouchBottom)
                {
                    IsTouchBottom = true;
                    Vibrator.VibrationDefault(iOSVibrateNum, AndroidVibrateTime);
                    return;
                }
                else
                {
                    return;
                }
            }
            
            Count.Value++;
            Vibrator.VibrationDefault(iOSVibrateNum, AndroidVibrateTime);
        }

        /// <summary>
        /// 左端、右端に触れた場合の処理
        /// </summary>
        public void TouchLeft()
        {
            if (roundTripHorizontal)
            {
                // Same scheme as the vertical pair: with startLeft true, TouchRight arms and this
                // call counts; with it false, this call arms and TouchRight counts.
                if (startLeft && IsTouchRight)
                {
                    IsTouchRight = false;
                }
                else if (!startLeft && !IsTouchLeft)
                {
                    IsTouchLeft = true;
                    Vibrator.VibrationDefault(iOSVibrateNum, AndroidVibrateTime);
                    return;
                }
                else
                {
                    return;
                }
            }
            
            Count.Value++;
            Vibrator.VibrationDefault(iOSVibrateNum, AndroidVibrateTime);
        }

        public void TouchRight()
        {
            if (roundTripHorizontal)
            {
                if (! startLeft && IsTouchLeft)
                {
                    IsTouchLeft = false;
                }
                else if (startLeft && !IsTouchRight)
                {
                    IsTouchRight = true;
                    Vibrator.VibrationDefault(iOSVibrateNum, AndroidVibrateTime);
                    return;
                }
                else
                {
                    return;
                }
            }
            
            Count.Value++;
            Vibrator.VibrationDefault(iOSVibrateNum, AndroidVibrateTime);
        }
    }
}
