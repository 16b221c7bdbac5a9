/*
 * Describes one sound command for a channel: what to do, which file, whether to loop, and a
 * fade-out rate. Instances come only from the three factory methods. LoadClip must be awaited
 * before Clip is read, because Clip stays null until then.
 */
using System.Threading.Tasks;
using UnityEngine;
using Pelraro.Resource;
using Pelraro.Sound;

namespace Pelraro.Messaging.Request
{
    public class SoundManagementRequest
    {
        //============================= constor ==============================//
        
        private SoundManagementRequest(SoundEvent soundEvent, SoundChannel channel,
                string filename="", bool isLoop=true, float fadeOutRate=0){
            SoundEvent = soundEvent;
            Filename = filename;
            FadeOutRate = fadeOutRate;
            IsLoop = isLoop;
            Channel = channel;
        }

        //============================= property ==============================//
        public SoundEvent SoundEvent { get; private set;}  = SoundEvent.StopNow;
        public SoundChannel Channel { get; private set;}  = SoundChannel.BGM;
        public string Filename { get; private set;}  = "";
        public AudioClip Clip { get; private set;} = null;
        public float FadeOutRate {get; private set;} = 0;
        public bool IsLoop {
            get;
            private set;
        } = false;

        /// <summary>
        /// Only BGM lets the caller choose the event, the looping and the fade rate.
        /// </summary>
        public static SoundManagementRequest CreateBGMRequest(SoundEvent SoundEvent, string filename, bool isLoop, float fadeOutRate=0){
            return new SoundManagementRequest(SoundEvent, SoundChannel.BGM, filename, isLoop, fadeOutRate);
        }        
        /// <summary>
        /// Sound effects always play at once, without looping and with a fade rate of 0;
        /// CreateVoiceRequest does the same on the Voice channel.
        /// </summary>
        public static SoundManagementRequest CreateSERequest(string filename){
            return new SoundManagementRequest(SoundEvent.PlayNow, SoundChannel.SE, filename, false);
        }
        
        public static SoundManagementRequest CreateVoiceRequest(string filename){
            return new SoundManagementRequest(SoundEvent.PlayNow, SoundChannel.Voice, filename, false);
        }

        public async Task LoadClip(){
            // Stop events need no audio, so Clip stays null for StopNow and StopFade; any other
            // event loads Filename through ResourceLoader.
            if(SoundEvent == SoundEvent.StopNow || SoundEvent == SoundEvent.StopFade) return;
            
            Clip = await ResourceLoader.Load<AudioClip>(Filename);
        }

    }

}
