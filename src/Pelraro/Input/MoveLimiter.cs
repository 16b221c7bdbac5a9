/*
 * Keeps this object inside a rectangle the size of the nearest Canvas, centred on local 0, and
 * reports each edge it is pushed back from to a CollideScreenEdgeCounter. Awake finds the canvas
 * on this object or a parent and falls back to a counter on this object. The movers call
 * LimitMovePosition after each move.
 */
using Pelraro.Counter;
using UnityEngine;

namespace Pelraro.Input
{
    public class MoveLimiter : MonoBehaviour
    {
        [SerializeField, Tooltip("衝突カウンター")]
        private CollideScreenEdgeCounter counter = null;
        private Canvas canvas = null;

        void Awake()
        {
            GetCanvas();

            if (counter == null)
            {
                counter = GetComponent<CollideScreenEdgeCounter>();
            }
        }

        /// <summary>
        /// 移動範囲を制限する
        /// </summary>
        public void LimitMovePosition()
        {
            // When no canvas was found, nothing is clamped or counted.
            if (canvas == null) return;

            var localPosition = transform.localPosition;

            // The limits are half the canvas sizeDelta: 640 by 1136 gives x ±320 and y ±568, so x
            // 330 becomes 320 and counts a right touch.
            RectTransform rect = canvas.GetComponent<RectTransform>();
            var targetPosition = localPosition;
            // Unityにおいて右方向が＋、上方向が＋である。
            // localPositionはオブジェクトの中心点が起点となる
            if (localPosition.x > (rect.sizeDelta.x / 2))
            {
                // 右方向へ限界超過
                targetPosition.x = (rect.sizeDelta.x / 2);
                if(counter != null)counter.TouchRight();
            }
            else if (localPosition.x < -(rect.sizeDelta.x / 2))
            {
                // 左方向へ限界超過
                targetPosition.x = -(rect.sizeDelta.x / 2);
                if(counter != null)counter.TouchLeft();
            }

            // The axes are checked separately, so a corner overshoot reports two edges in one
            // call.
            if (localPosition.y > (rect.sizeDelta.y / 2))
            {
                // 上方向へ限界超過
                targetPosition.y = (rect.sizeDelta.y / 2);
                if(counter != null)counter.TouchTop();
            }
            else if (localPosition.y < -(rect.sizeDelta.y / 2))
            {
                // 下方向へ限界超過
                targetPosition.y = -(rect.sizeDelta.y / 2);
                if(counter != null)counter.TouchBottom();
            }

            transform.localPosition = targetPosition;
        }


        /// <summary>
        /// Canvasを取得
        /// </summary>
        private void GetCanvas()
        {
            canvas = GetComponent<Canvas>();
            if (canvas == null)
            {
                canvas = GetComponentInParent<Canvas>();
            }
        }
    }
}
