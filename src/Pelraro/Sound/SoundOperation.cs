/*
 * Enums naming how a sound is played or stopped and which channel, BGM, SE or voice, carries it.
 */
using UnityEngine;

namespace Pelraro.Sound
{
    /// <summary>
    /// サウンドを制御する種類
    /// </summary>
    public enum SoundEvent
    {
        PlayNow,
        PlayFade,
        PlayNext,
        StopNow,
        StopFade,
    }

    /// <summary>
    /// サウンドの再生に使用するチャンネル
    /// </summary>
    public enum SoundChannel
    {
        BGM,
        SE,
        Voice,
    }
}
