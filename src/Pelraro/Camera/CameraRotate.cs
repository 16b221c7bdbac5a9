/*
 * Orbits this object around m_target about the world up axis, either at m_rotateSpeed degrees per
 * second while AutoRotate is set or by horizontal mouse drags begun on this object. OnMouseDown
 * only raises IsTouch. The next Update records the mouse position and switches to dragging, later
 * Updates turn by the x movement since the previous frame, and OnMouseUp clears both flags.
 */
using UnityEngine;

namespace Pelraro.Camera
{
    public class CameraRotate : MonoBehaviour
    {
        [SerializeField] private Transform m_target;

        [SerializeField] private float m_rotateSpeed = 10f;

        [SerializeField] private bool _AutoRotate = false;
        public bool AutoRotate { get { return _AutoRotate; } set { _AutoRotate = value; } }

        /// <summary>
        /// マウスの事前座標
        /// </summary>
        private Vector3 lastMousePosition;
        private bool IsTouch = false;
        private bool IsDraging = false;

        void Update()
        {
            if (AutoRotate)
            {
                // Rotate: 回転
                transform.RotateAround(m_target.position, Vector3.up, m_rotateSpeed * Time.deltaTime);
            }
            else
            {
                if(IsTouch)
                {
                    // マウスの事前座標を取得
                    lastMousePosition = UnityEngine.Input.mousePosition;
                    IsTouch = false;
                    IsDraging = true;
                }
                else if(IsDraging)
                {
                    // タッチしている間は随時、回転しているように見せる
                    // マウスの動いた量から、y方向の回転量を求める
                    float posDelta = (UnityEngine.Input.mousePosition.x - lastMousePosition.x) * 10f;
                    // A 5-pixel move gives posDelta 50, and over a 1/60 s frame that turns about
                    // 0.83 degrees.
                    transform.RotateAround(m_target.position, Vector3.up, posDelta * Time.deltaTime);

                    // マウスの座標を更新
                    lastMousePosition = UnityEngine.Input.mousePosition;
                }
            }
        }

        public void OnMouseDown()
        {
            IsTouch = true;
        }

        public void OnMouseUp()
        {
            IsTouch = false;
            IsDraging = false;
        }
    }
}
