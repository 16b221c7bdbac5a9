/*
 * Maps the y component of device acceleration onto a vertical position across the enclosing
 * Canvas, in place of the base class's free translation. Awake finds a Canvas on this object or a
 * parent, moves the object to the canvas's bottom edge and records the bottom and top as the Y
 * range. The base Awake is not called, so InitialPosition is not applied. Each Update converts the
 * two degree allowances to fractions, maps acceleration.y linearly into that range, sets the local
 * y and lets MoveLimiter clamp it.
 */
using UnityEngine;

namespace Pelraro.Input
{
    public class AccelerationAngreTranslate : AccelerationTranslate
    {
        // 開始角度の許容誤差
        [SerializeField, Tooltip("開始角度の許容誤差角度")]
        private int startAngleAllowances = 0;
        // 終了角度の許容誤差
        [SerializeField, Tooltip("終了角度の許容誤差角度")]
        private int endAngleAllowances = 0;

        private Vector2 CanvasSize;

        private Canvas Canvas = null;
        private float InitialY = 0f;
        private float EndY = 0f;

        protected override void Awake()
        {
            GetCanvas();
            SetInitialPosition();

            if (moveLimiter == null)
            {
                moveLimiter = GetComponent<MoveLimiter>();
            }
        }

        /// <summary>
        /// Only the y reading is used, and x keeps its current value.
        /// </summary>
        protected override void Update()
        {
            // accele.yは0.0~1.0で取得可能、かつ大きい値でY方向へ動く値となる
            // そのため、降向いた際に加速度を取得可能である。つまり、accele.yに角度を掛け合わせれば、降向いた際にどの地点にいるか計算可能である。
            var acceleration = UnityEngine.Input.acceleration.y;
            // The allowances are converted every frame, so a change in the Inspector applies on
            // the next frame.
            var startAcceleAllowances = CalcAllowances(startAngleAllowances);
            var endAcceleAllowances = CalcAllowances(endAngleAllowances);

            var targetY = CalcObjectPosition(acceleration, startAcceleAllowances, endAcceleAllowances);

            var position = transform.localPosition;
            position.y = targetY;
            transform.localPosition = position;

            if (moveLimiter != null) moveLimiter.LimitMovePosition();
        }

        /// <summary>
        /// Canvasを検索し、初期位置を補正する。
        /// </summary>
        private void SetInitialPosition()
        {
            // Without a Canvas the range stays 0 to 0, so Update computes y 0.
            if (Canvas == null) return;

            // localPositionはオブジェクトの中心点が起点となるので、
            // 移動範囲中で最も下から始めるためにキャンバスの高さ1/2を取得する必要がある
            RectTransform rect = Canvas.GetComponent<RectTransform>();
            CanvasSize = rect.sizeDelta;
            // Half the height is used because local 0 is taken as the canvas centre: a 1136-high
            // canvas gives a range of -568 to 568.
            var halfCanvasHeight = rect.sizeDelta.y / 2;

            // localPositionをマイナス方向へ移動する＝下座標に移動する
            transform.localPosition = new Vector3(transform.localPosition.x, -halfCanvasHeight, transform.localPosition.z);

            InitialY = -halfCanvasHeight;
            EndY = halfCanvasHeight;
        }

        /// <summary>
        /// Canvasを取得
        /// </summary>
        private void GetCanvas()
        {
            Canvas = GetComponent<Canvas>();
            if (Canvas == null)
            {
                Canvas = GetComponentInParent<Canvas>();
            }
        }

        /// <summary>
        /// 縦方向の角度を算出する
        /// </summary>
        /// <param name="acceleration">加速度</param>
        /// <returns>縦方向の角度</returns>
        private float CalcVerticalDeg(float acceleration)
        {
            // 加速度に-90度を乗算する。
            return acceleration * -90;
        }

        /// <summary>
        /// 加速度による計算に渡す許容誤差の元を渡す
        /// </summary>
        /// <param name="deg"></param>
        /// <returns></returns>
        private float CalcAllowances(int deg)
        {
            // 90度で割るのは「0.0~1.0」になるようにするため。
            return deg / 90f;
        }

        /// <summary>
        /// 端末を傾けた時のObjectの座標を算出
        /// </summary>
        /// <remarks>
        /// accele.yは0.0~1.0で取得可能、かつ大きい値でY方向へ動く値となる。
        /// そのため、降向いた際に加速度を取得可能である。つまり、acceler.yに振幅を掛け合わせれば、降向いた際にどの地点にいるか計算可能である。
        /// </remarks>
        /// <param name="acceleration">加速度</param>
        /// <param name="startAcceleAllowances">開始角度の許容誤差数</param>
        /// <param name="endAcceleAllowances">終了角度の許容誤差数</param>
        /// <returns>目的角度</returns>
        private float CalcObjectPosition(float acceleration, float startAcceleAllowances, float endAcceleAllowances)
        {
            float maxValue = 1f;
            float minValue = 0.0f;
            var startAcceleValue = maxValue - startAcceleAllowances;
            var endAcceleValue = minValue + endAcceleAllowances;

            // The map is linear, with startAcceleValue going to InitialY and endAcceleValue going
            // to EndY. With no allowances and a range of ±568, acceleration 1 gives -568, 0.5
            // gives 0 and 0 gives 568. A 9-degree start allowance (0.1) already reaches -568 at
            // 0.9. Readings outside the span land past the range and are left to MoveLimiter.
            var result = (EndY - InitialY) / (endAcceleValue - startAcceleValue) * (acceleration - startAcceleValue) + InitialY;
            // Rounds up to whole units, so -567.4 becomes -567.
            result = Mathf.Ceil(result);

            return result;
        }
    }
}
