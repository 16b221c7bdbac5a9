/*
 * Blinks an Image by looping its alpha: fully opaque for ViewSec, then a SmoothStep fade to
 * transparent over FadeOutSec, then a fade back over FadeInSec, and round again. Each enable
 * resets the timer to the visible phase and captures the image's current RGB. Every frame reuses
 * that RGB, so RGB changes made later are overwritten.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Pelraro.UI
{
    [RequireComponent(typeof(Image))]
    public class ImageBlinker : MonoBehaviour
    {
        [SerializeField, Tooltip("テキスト表示秒数")]
        private float ViewSec = 0.0f;
        [SerializeField, Tooltip("フェードアウトにかける時間[s]")]
        private float FadeOutSec = 0.5f;
        [SerializeField, Tooltip("フェードインにかける時間[s]")]
        private float FadeInSec = 0.5f;
    
        [SerializeField, Tooltip("タイムスケール依存")]
        private bool ScaledTime = false;

        [SerializeField]
        private Image image;

        protected FADE_STATUS fadeStatus = FADE_STATUS.VIEWING;
        protected float ElapsedTime = 0;
        float alpha, red, green, blue;

        private void OnEnable() =>Init();

        protected virtual void Init()
        {
            // Falls back to the Image on this object; if none exists, Init stops early and Update
            // keeps doing nothing.
            if (!image)
            {
                image = GetComponent<Image>();
                if (!image)
                {
                    return;
                }
            }
            ElapsedTime = 0.0f;
            fadeStatus = FADE_STATUS.VIEWING;
            red = image.color.r;
            green = image.color.g;
            blue = image.color.b;
            return;
        }

        void Update()
        {
            if(!image)
            {
                return ;
            }    

            // ScaledTime chooses Time.deltaTime, which pauses under timeScale 0, or unscaled time,
            // which keeps blinking.
            ElapsedTime += (ScaledTime) ? Time.deltaTime : Time.unscaledDeltaTime;
            DrawFade();
        }

        void DrawFade()
        {
            switch (fadeStatus)
            {
                case FADE_STATUS.VIEWING:
                    Viewing();
                    break;
                case FADE_STATUS.FADEOUT:
                    FadeOut();
                    break;
                case FADE_STATUS.FADEIN:
                    FadeIn();
                    break;
            }
        }

        void Viewing()
        {
            image.color = new Color(red, green, blue, 1);
            // A phase ends only once elapsed time strictly exceeds its length, and the reset
            // discards the overshoot rather than carrying it over.
            if (ElapsedTime > ViewSec)
            {
                ElapsedTime = 0.0f;
                fadeStatus = FADE_STATUS.FADEOUT;
            }
        }

        void FadeIn()
        {
            if(FadeInSec>0.0f)
            {
                // SmoothStep clamps its fraction to 0..1 and eases it: with FadeInSec 0.5 and
                // 0.125 s elapsed, t is 0.25 and alpha is about 0.156.
                image.color = new Color(red, green, blue, Mathf.SmoothStep(0.0f, 1.0f, ElapsedTime / FadeInSec));
            }
            else
            {
                // A zero or negative length skips the fade, and the phase then ends on the first
                // frame with positive elapsed time.
                image.color = new Color(red, green, blue, 1);
            }

            if (ElapsedTime > FadeInSec)
            {
                ElapsedTime = 0.0f;
                fadeStatus = FADE_STATUS.VIEWING;
            }
        }

        void FadeOut()
        {
            if (FadeOutSec > 0.0f)
            {
                image.color = new Color(red, green, blue, Mathf.SmoothStep(1.0f, 0.0f, ElapsedTime / FadeOutSec));
            }
            else
            {
                image.color = new Color(red, green, blue, 0);
            }

            if (ElapsedTime > FadeOutSec)
            {
                ElapsedTime = 0.0f;
                fadeStatus = FADE_STATUS.FADEIN;
            }
        }

        protected enum FADE_STATUS
        {
            VIEWING,
            FADEOUT,
            FADEIN,
        }
    }
}
