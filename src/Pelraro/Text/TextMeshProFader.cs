/*
 * Cycles a TextMeshProUGUI's alpha in a loop: fully visible for a set time, smoothly faded out,
 * smoothly faded in, then visible again. Each enable resets it to the visible phase with zero
 * elapsed time. Update adds scaled or unscaled frame time to a shared timer. The handler for the
 * current phase sets alpha from that timer and resets the timer to zero when it moves on. Init is
 * virtual so subclasses can extend the reset.
 */
using UnityEngine;
using TMPro;

namespace Pelraro.Text
{
    /// <summary>
    /// TextMeshProUGUIをフェードインアウトさせるコンポーネント
    /// </summary>
    [RequireComponent( typeof( TextMeshProUGUI ) )]
    public class TextMeshProFader : MonoBehaviour
    {
        //操作対象のテキスト
        [SerializeField, Tooltip( "適用するTextMeshProUGUI" ) ]
        protected TextMeshProUGUI TextMeshPro;

        [SerializeField, Tooltip( "テキスト表示秒数" )]  //テキスト表示時間(s)
        private float ViewSec = 2f;
        [SerializeField, Tooltip( "フェードアウトにかける時間[s]" )]  //フェードアウト所要時間(s)
        private float FadeOutSec = 0.5f;
        [SerializeField, Tooltip( "フェードインにかける時間[s]" )]  //フェードイン所要時間(s)
        private float FadeInSec = 0.5f;
        [SerializeField, Tooltip( "タイムスケール依存" )]
        private bool ScaledTime = false;

        /// <summary>
        /// Together, fadeStatus and ElapsedTime form the phase state; ElapsedTime counts only from
        /// the start of the current phase.
        /// </summary>
        protected FADE_STATUS fadeStatus = FADE_STATUS.VIEWING;
        protected float ElapsedTime = 0f;
        protected enum FADE_STATUS
        {
            VIEWING,    //表示中
            FADEOUT, //フェードアウト中
            FADEIN, //フェードイン中
        }

        private void OnEnable()
        {
            Init();
        }

        /// <summary>
        /// 有効化時に実行する初期化処理
        /// </summary>
        protected virtual void Init()
        {
            // Unity's bool conversion also treats destroyed objects as missing; if none is found,
            // Update skips every frame.
            if ( !TextMeshPro ) {
                TextMeshPro = GetComponent<TextMeshProUGUI>();

                if ( !TextMeshPro )
                    return;
            }

            ElapsedTime = 0f;
            fadeStatus = FADE_STATUS.VIEWING;
        }

        private void Update()
        {
            if ( !TextMeshPro )
                return;

            // With the default false, unscaled time is used, so the fade keeps running while
            // Time.timeScale is 0.
            ElapsedTime += ScaledTime ? Time.deltaTime : Time.unscaledDeltaTime;
            DrawFade();
        }

        /// <summary>
        /// 描画・フェード変更
        /// </summary>
        private void DrawFade()
        {
            switch ( fadeStatus ) {
                //表示
                case FADE_STATUS.VIEWING:
                    Viewing();
                    break;
                //フェードアウト
                case FADE_STATUS.FADEOUT:
                    FadeOut();
                    break;
                //フェードイン
                case FADE_STATUS.FADEIN:
                    FadeIn();
                    break;
            }
        }

        private void Viewing()
        {
            TextMeshPro.alpha = 1f;
            // The phase switches on the first frame after ViewSec is exceeded, and time beyond it
            // is dropped rather than carried over.
            if ( ElapsedTime > ViewSec ) {
                ElapsedTime = 0f;
                fadeStatus = FADE_STATUS.FADEOUT;
            }
        }

        private void FadeIn()
        {
            // A zero or negative duration skips the division, sets full alpha at once and ends the
            // phase on the next check.
            if ( FadeInSec > 0 )
                TextMeshPro.alpha = Mathf.SmoothStep( 0f, 1f, (ElapsedTime / FadeInSec) );
            else
                TextMeshPro.alpha = 1f;

            if ( ElapsedTime > FadeInSec ) {
                ElapsedTime = 0f;
                fadeStatus = FADE_STATUS.VIEWING;
            }
        }

        private void FadeOut()
        {
            // This mirrors the fade-in, from alpha 1 down to 0; a non-positive duration hides the
            // text at once.
            if ( FadeOutSec > 0 )
                TextMeshPro.alpha = Mathf.SmoothStep( 1f, 0f, (ElapsedTime / FadeOutSec) );
            else
                TextMeshPro.alpha = 0f;

            if ( ElapsedTime > FadeOutSec ) {
                ElapsedTime = 0f;
                fadeStatus = FADE_STATUS.FADEIN;
            }
        }
    }
}
