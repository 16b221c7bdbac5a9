/*
 * Rotates its transform about Z every frame by speed times frame time, so speed is in degrees per
 * second.
 */
using UnityEngine;

namespace Pelraro.UI
{
    /// <summary> 一定の速度でZ軸回りに回転させ続ける </summary>
    public class AutoRotater : MonoBehaviour
    {
        public float speed = 100f;

        private void Update()
        {
            transform.Rotate(0f, 0f, speed * Time.deltaTime);
        }
    }
}
