/*
 * Plays BGM, sound effects and voice from SoundManagementRequest messages and keeps their volumes
 * in PlayerPrefs. Each message first loads its clip. SE and voice requests play at once on their
 * own sources, while every other channel goes into one of two queues. A per-frame loop takes one
 * queued request at a time, priority queue first, and runs play, fade or stop on the BGM source.
 * IsProcessing keeps a new request from being taken until the current one has finished. Volumes
 * are read from PlayerPrefs with per-channel defaults and written back by the Change methods.
 */
using Pelraro.Messaging;
using Pelraro.Messaging.Request;
using System.Collections;
using System.Collections.Generic;
using UniRx;
using Cysharp.Threading.Tasks;
using System.Threading.Tasks;
using UnityEngine;

namespace Pelraro.Sound
{
    [RequireComponent(typeof(AudioSource))]
    [RequireComponent(typeof(AudioSource))]
    [RequireComponent(typeof(AudioSource))]
    [RequireComponent(typeof(AudioListener))]
    public class SoundManager : SingletonMonoBehaviour<SoundManager>
    {
        const string BGM_VOLUME_KEY = "BGM_VOLUME_KEY";
        const string SE_VOLUME_KEY = "SE_VOLUME_KEY";
        const string VOICE_VOLUME_KEY = "VOICE_VOLUME_KEY";

        const float BGM_VOLUME_DEFULT = 0.6f;
        const float VOICE_VOLUME_DEFULT = 1.0f;
        const float SE_VOLUME_DEFULT = 0.4f;

        public const float BGM_FADE_SPEED_RATE_HIGH = 0.9f;
        public const float BGM_FADE_SPEED_RATE_LOW = 0.3f;

        float BgmFadeSpeedRate { get; set; } = BGM_FADE_SPEED_RATE_HIGH;

        [SerializeField] AudioSource BGMSource = default;
        [SerializeField] AudioSource SESource = default;
        [SerializeField] AudioSource VoiceSource = default;
        [SerializeField] AudioListener Lisner = default;

        /// <summary>
        /// Holds queued requests other than PlayNow and StopNow. PriorityEventQueue holds those two
        /// and is always emptied first.
        /// </summary>
        Queue<SoundManagementRequest> EventQueue = new Queue<SoundManagementRequest>();
        Queue<SoundManagementRequest> PriorityEventQueue = new Queue<SoundManagementRequest>();

        /// <summary>
        /// Set when GetRequest hands out a request and cleared at the end of UpdateEvent.
        /// </summary>
        bool IsProcessing { get; set; } = false;
        void Awake()
        {
            //アタッチされてない時だけ探索する
            if (BGMSource == null) BGMSource = GetComponent<AudioSource>();
            // GetComponent returns the first AudioSource on the object, so every source left
            // unassigned in the Inspector ends up on that same component.
            if (SESource == null) SESource = GetComponent<AudioSource>();
            if (VoiceSource == null) VoiceSource = GetComponent<AudioSource>();
            if (Lisner == null) Lisner = GetComponent<AudioListener>();
        }

        // Start is called before the first frame update
        void Start()
        {
            //音楽の初期値を取得
            BGMSource.volume = PlayerPrefs.GetFloat(BGM_VOLUME_KEY, BGM_VOLUME_DEFULT);
            SESource.volume = PlayerPrefs.GetFloat(SE_VOLUME_KEY, SE_VOLUME_DEFULT);
            VoiceSource.volume = PlayerPrefs.GetFloat(VOICE_VOLUME_KEY, VOICE_VOLUME_DEFULT);

            //通知を登録
            Messenger.Subscribe<SoundManagementRequest>(ProcessMessage).AddTo(this);
            // A new UpdateEvent starts every frame and waits in GetRequest, so many calls can be
            // waiting while the queues are empty.
            Observable.IntervalFrame(1).Subscribe(UpdateEvent).AddTo(this);
        }

        async void ProcessMessage(SoundManagementRequest req)
        {
            await req.LoadClip();

            // Any channel other than SE and Voice falls to the default branch and is queued for
            // the BGM loop.
            switch (req.Channel)
            {
                default:
                    switch (req.SoundEvent)
                    {
                        case SoundEvent.PlayNow:
                        case SoundEvent.StopNow:
                            PriorityEventQueue.Enqueue(req);
                            break;
                        default:
                            EventQueue.Enqueue(req);
                            break;
                    }
                    break;
                case SoundChannel.SE:
                    // Stopping first means a new SE cuts off the one still playing. The voice
                    // branch below works the same way.
                    SESource.Stop();
                    SESource.loop = false;
                    SESource.clip = req.Clip;
                    SESource.Play();
                    break;
                case SoundChannel.Voice:
                    VoiceSource.Stop();
                    VoiceSource.loop = false;
                    VoiceSource.clip = req.Clip;
                    VoiceSource.Play();
                    break;
            }
        }

        void PlayBGM(AudioClip audio, bool isLoop = false)
        {
            if (audio == null) return;
            // The saved volume is re-read so that playback starts at the stored level, whatever
            // the source's volume is now.
            BGMSource.volume = PlayerPrefs.GetFloat(BGM_VOLUME_KEY, BGM_VOLUME_DEFULT);
            BGMSource.loop = isLoop;
            BGMSource.clip = audio;
            BGMSource.Play();
        }

        void StopBGM()
        {
            if (BGMSource == null) return;
            if (!BGMSource.isPlaying) return;
            BGMSource.Stop();
        }

        IEnumerator FadeBGM(float fadeOutRate)
        {
            if (BGMSource == null) yield break;
            if (!BGMSource.isPlaying) yield break;

            while (BGMSource.volume > 0)
            {
                // Example: at rate 0.9 and 60 fps, each frame removes about 0.015, so a volume of
                // 0.6 reaches zero in roughly 40 frames, about 0.67 s.
                BGMSource.volume -= Time.deltaTime * BgmFadeSpeedRate;
                yield return null;
            }
            BGMSource.Stop();
            // Restoring the saved volumes after the stop means the next clip does not start
            // silent.
            BGMSource.volume = PlayerPrefs.GetFloat(BGM_VOLUME_KEY, BGM_VOLUME_DEFULT);
            SESource.volume = PlayerPrefs.GetFloat(SE_VOLUME_KEY, SE_VOLUME_DEFULT);
            VoiceSource.volume = PlayerPrefs.GetFloat(VOICE_VOLUME_KEY, VOICE_VOLUME_DEFULT);

        }

        IEnumerator WaitBGMEnd()
        {
            if (BGMSource == null) yield break;
            while (BGMSource.isPlaying)
            {
                yield return null;
            }
        }

        async void UpdateEvent(long frame)
        {
            SoundManagementRequest req = await GetRequest();

            switch (req.SoundEvent)
            {
                case SoundEvent.PlayNow:
                    await PlayNow(req);
                    break;
                case SoundEvent.PlayFade:

                    await PlayFade(req);
                    break;
                case SoundEvent.PlayNext:
                    await PlayNext(req);
                    break;
                case SoundEvent.StopNow:
                    StopBGM();
                    break;
                case SoundEvent.StopFade:
                    await FadeBGM(req.FadeOutRate).ToUniTask();
                    break;
                default:
                    Debug.LogErrorFormat("Unknown message. {0}", System.Environment.StackTrace);
                    break;
            }
            IsProcessing = false;
        }

        async Task<SoundManagementRequest> GetRequest()
        {
            // Either queue having an item is enough, but nothing is taken while IsProcessing is
            // true.
            await UniTask.WaitUntil(() => PriorityEventQueue.Count + EventQueue.Count > 0 && !IsProcessing);
            IsProcessing = true;
            if (PriorityEventQueue.Count != 0)
            {
                return PriorityEventQueue.Dequeue();
            }
            else if (EventQueue.Count != 0)
            {
                return EventQueue.Dequeue();
            }
            return null;
        }

        async Task PlayNow(SoundManagementRequest ev)
        {
            if (BGMSource == null) return;
            // A request for the clip already playing is ignored. The match compares the clip name
            // with the request's Filename.
            if (BGMSource.isPlaying && BGMSource.clip.name == ev.Filename) return;

            var clip = ev.Clip;
            StopBGM();
            PlayBGM(clip, ev.IsLoop);
        }

        async Task PlayFade(SoundManagementRequest ev)
        {
            if (BGMSource == null) return;
            if (BGMSource.isPlaying && BGMSource.clip.name == ev.Filename) return;

            var clip = ev.Clip;
            await FadeBGM(ev.FadeOutRate).ToUniTask();
            PlayBGM(clip, ev.IsLoop);
        }

        async Task PlayNext(SoundManagementRequest ev)
        {
            if (BGMSource == null) return;
            if (BGMSource.isPlaying && BGMSource.clip.name == ev.Filename) return;

            // A looping clip would never end on its own, so it is replaced at once. Otherwise the
            // current clip is allowed to finish first.
            if (BGMSource.loop)
            {
                await PlayNow(ev);
            }
            else
            {
                await WaitBGMEnd().ToUniTask();
                await PlayNow(ev);
            }
        }

        /// <summary>
        /// Applies the volume now and stores it, so later reads of the saved value in PlayBGM and
        /// FadeBGM use this level.
        /// </summary>
        public void ChangeBGMVolume(float volume)
        {
            BGMSource.volume = volume;
            PlayerPrefs.SetFloat(BGM_VOLUME_KEY, volume);
        }

        public void ChangeSEVolume(float volume)
        {
            SESource.volume = volume;
            PlayerPrefs.SetFloat(SE_VOLUME_KEY, volume);
        }

        public void ChangeVoiceVolume(float volume)
        {
            VoiceSource.volume = volume;
            PlayerPrefs.SetFloat(VOICE_VOLUME_KEY, volume);
        }

        /// <summary>
        /// Returns the saved value rather than the source's live volume, and the two can differ
        /// during a fade.
        /// </summary>
        public float GetBGMVolume()
        {
            return PlayerPrefs.GetFloat(BGM_VOLUME_KEY, BGM_VOLUME_DEFULT);
        }

        public float GetSEVolume()
        {
            return PlayerPrefs.GetFloat(SE_VOLUME_KEY, SE_VOLUME_DEFULT);
        }
        public float GetVoiceVolume()
        {
            return PlayerPrefs.GetFloat(VOICE_VOLUME_KEY, VOICE_VOLUME_DEFULT);
        }
    }
}
