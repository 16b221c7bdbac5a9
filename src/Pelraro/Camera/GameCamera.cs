/*
 * At start, shrinks the camera's viewport rect so that a gameWidth by gameHeight area keeps its
 * aspect ratio on any screen, centring it with bars on the two spare sides.
 */
using UnityEngine;

namespace Pelraro.Camera
{
    public class GameCamera : MonoBehaviour
    {
        public float gameWidth = 640f;
        public float gameHeight = 1136f;
        
        // Start is called before the first frame update
        void Start()
        {   
            //  基準解像度
            float targetaspect = gameHeight / gameWidth;
            //  実機解像度
            float screenaspect = (float)Screen.height / (float)Screen.width;
            float widthInScreen;
            Rect rect;

            var camera = GetComponent<UnityEngine.Camera>();
            // When the target is taller than the screen, the width is narrowed: a target of 1.775
            // against a 1080/1920 = 0.5625 screen gives width 0.317, starting at x 0.342.
            if(targetaspect > screenaspect)
            {
                widthInScreen = screenaspect / targetaspect;
                rect = new Rect((1.0f - widthInScreen) / 2.0f, 0f, widthInScreen, 1.0f);
            }
            else
            {
                widthInScreen = targetaspect / screenaspect;
                rect = new Rect(0f, (1.0f - widthInScreen) / 2.0f, 1.0f, widthInScreen);
            }
            camera.rect = rect;
        }
    }
}
