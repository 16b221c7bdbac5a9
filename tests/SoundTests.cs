/*
 * Drives the sound system through a test host. Boot registers a sound config window prefab whose
 * three sliders are wired into the window by field name, starts with no first scene and keeps the
 * SoundManager's BGM, SE and voice sources for the asserts. Tests then publish
 * SoundManagementRequest messages or click views, and step frames until the sources show the
 * expected clip, volume or loop flag. RecordRequests captures the filename of each sound request
 * published while its subscription is alive, so a test can check what a component asked for before
 * anything plays.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Pelraro;
using Pelraro.Messaging;
using Pelraro.Messaging.Request;
using Pelraro.Resource;
using Pelraro.Sound;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Whispered.Model;
using Whispered.View;
using Xunit;

namespace Whispered.Tests
{
    /// <summary>ConfigView, SoundConfigWindow, SoundManager and the SE/voice players.</summary>
    public class SoundTests : GameTest
    {
        /// <summary>
        /// Filled by Boot, so each test that reads these sources calls Boot first.
        /// </summary>
        AudioSource bgm, se, voice;
        /// <summary>
        /// Filenames captured by RecordRequests, in publish order; cleared each time recording
        /// starts.
        /// </summary>
        readonly List<string> requested = new List<string>();

        /// <summary>The sound config window prefab, then the start; the SoundManager's three sources are read back.</summary>
        void Boot()
        {
            // Each slider gets maxValue 100, so a saved volume of 0.35 shows as 35 and a slider
            // value of 20 becomes volume 0.2 in the tests below. Each slider object is named after
            // its field, which SliderOf relies on.
            Host.RegisterPrefab("SoundConfigWindow", () =>
            {
                var window = Make("SoundConfigWindow", typeof(SoundConfigWindow));
                var config = window.GetComponent<SoundConfigWindow>();
                foreach (var field in new[] { "BGMSlider", "SESlider", "VoiceSlider" })
                {
                    var slider = Child(window, field, typeof(Slider)).GetComponent<Slider>();
                    slider.maxValue = 100;
                    Set(config, field, slider);
                }
                return window;
            });
            Host.Boot(null);
            // One frame lets the start objects run before the three sources are looked up by name.
            Frames(1);
            bgm = Source("BGMSource");
            se = Source("SESource");
            voice = Source("VoiceSource");
        }

        IDisposable RecordRequests()
        {
            requested.Clear();
            // The caller disposes the returned subscription, here with using, which ends
            // recording; requests published after that are not added.
            return Messenger.Receive<SoundManagementRequest>().Subscribe(r => requested.Add(r.Filename));
        }

        static void Bgm(SoundEvent soundEvent, string clip, bool loop = true)
        {
            Messenger.Publish(SoundManagementRequest.CreateBGMRequest(soundEvent, clip, loop));
        }

        static bool Playing(AudioSource source, string clip)
        {
            // The clip is checked for null before its name is read, so a source with no clip
            // counts as not playing rather than throwing.
            return source.isPlaying && source.clip != null && source.clip.name == clip;
        }

        static GameObject Named(string name)
        {
            // FindObjectsOfType returns only active objects, so a window that is hidden or
            // destroyed gives null here.
            return UnityEngine.Object.FindObjectsOfType<Transform>().Select(t => t.gameObject).FirstOrDefault(g => g.name == name);
        }

        static Slider SliderOf(SoundConfigWindow window, string field)
        {
            // Matches on the object name, which Boot set to the same string as the window's field.
            return window.GetComponentsInChildren<Slider>().First(s => s.name == field);
        }

        [Fact]
        public void ConfigViewOpensItsWindowsAndLinksAndGoesToTitle()
        {
            ConfigView view = null;
            Host.RegisterScene("Config", () => view = Make("ConfigView", typeof(ConfigView)).GetComponent<ConfigView>());
            Host.RegisterScene("Title", () => { });
            Boot();
            var loading = LoadingWindowManager.Instance.gameObject;
            // The loading window turns on as soon as the move request is published, before any
            // frame runs, and is expected off once Config is active.
            Messenger.Publish(new SceneOperationRequest("Config", SceneOperation.Move));
            Assert.True(loading.activeSelf);
            Assert.True(Host.StepUntil(() => ActiveScene == "Config", 30));
            Assert.False(loading.activeSelf);

            // Each click opens its own window; all three are expected to exist together once the
            // sound window, the last requested, has appeared.
            view.OnClickPlayerSetting();
            view.OnClickHelp();
            view.OnClickConfig();
            Assert.True(Host.StepUntil(() => Named("SoundConfigWindow") != null, 10));
            Assert.NotNull(Named("CharacterSettingWindow"));
            Assert.NotNull(Named("HelpWindow"));
            Assert.NotNull(Named("SoundConfigWindow").GetComponent<SoundConfigWindow>());

            view.OnClickOficialWebSite();
            // Each link click adds one opened URL; the expected URLs are the texts of the
            // OfficialWebSite and TermsOfService content files, in click order.
            Assert.True(Host.StepUntil(() => Host.OpenedUrls.Count == 1, 10));
            view.OnClickTeamsOfUser();
            Assert.True(Host.StepUntil(() => Host.OpenedUrls.Count == 2, 10));
            Assert.Equal(new[]
            {
                File.ReadAllText(Path.Combine(Host.ContentFolder, "OfficialWebSite")),
                File.ReadAllText(Path.Combine(Host.ContentFolder, "TermsOfService")),
            }, Host.OpenedUrls);

            view.OnClickGoTitle();
            Assert.True(Host.StepUntil(() => ActiveScene == "Title", 30));
            AssertNoErrors();
        }

        [Fact]
        public void SoundConfigWindowShowsChangesKeepsAndPreviewsTheVolumes()
        {
            // Only BGM has a saved volume; SE and voice fall back to their defaults, which the
            // sliders show as 40 and 100.
            PlayerPrefs.SetFloat("BGM_VOLUME_KEY", 0.35f);
            Boot();
            ResourceLoader.Instantiate("SoundConfigWindow");
            Assert.True(Host.StepUntil(() => UnityEngine.Object.FindObjectOfType<SoundConfigWindow>() != null, 10));
            var window = UnityEngine.Object.FindObjectOfType<SoundConfigWindow>();
            Assert.Equal(35f, SliderOf(window, "BGMSlider").value, 3);
            Assert.Equal(40f, SliderOf(window, "SESlider").value, 3);
            Assert.Equal(100f, SliderOf(window, "VoiceSlider").value, 3);

            // Each slider moves only its own channel, at once.
            SliderOf(window, "BGMSlider").value = 20;
            // Slider 20 of 100 sets the BGM source to 0.2 with no frame step, while SE and voice
            // keep 0.4 and 1.
            Assert.Equal(new[] { 0.2f, 0.4f, 1f }, new[] { bgm.volume, se.volume, voice.volume });
            SliderOf(window, "SESlider").value = 70;
            SliderOf(window, "VoiceSlider").value = 50;
            Assert.Equal(new[] { 0.2f, 0.7f, 0.5f }, new[] { bgm.volume, se.volume, voice.volume });

            // The previews request their sounds, which play on the SE and voice sources.
            ModelManager.Instance.UserData.CharacterType = 2;
            // With CharacterType 2, the voice preview picks the player2 turn voice.
            using (RecordRequests())
            {
                // Both previews publish on pointer up, SE first and then voice.
                window.OnSEPointerUp();
                window.OnVoicePointerUp();
                Assert.Equal(new[] { "se_ping", "voice_player2_turn" }, requested);
            }
            Assert.True(Host.StepUntil(() => Playing(se, "se_ping") && Playing(voice, "voice_player2_turn"), 10));

            // OK destroys the window one frame later; Unity's equality makes a destroyed object
            // compare equal to null.
            window.OnClickOK();
            Frames(1);
            Assert.True(window == null);

            // A new SoundManager starts with the kept volumes.
            Host.Reset();
            // After the reset a new SoundManager reads back 0.2, 0.7 and 0.5, so the slider values
            // outlive the first manager.
            RegisterStartPrefabs();
            Boot();
            Assert.Equal(new[] { 0.2f, 0.7f, 0.5f }, new[] { bgm.volume, se.volume, voice.volume });
            Assert.Equal(0.7f, SoundManager.Instance.GetSEVolume());
            AssertNoErrors();
        }

        [Fact]
        public void PlayNowLoopsAndDoesNotRestartTheSameClipAndStopNowStops()
        {
            Boot();
            Bgm(SoundEvent.PlayNow, "bgm_top");
            Assert.True(Host.StepUntil(() => Playing(bgm, "bgm_top"), 10));
            // Bgm passes loop true by default, so 45 frames later the clip is still playing.
            Assert.True(bgm.loop);
            Frames(45);
            Assert.True(Playing(bgm, "bgm_top"));

            // A second PlayNow of the same clip must not restart it: the playback time keeps
            // growing past the value taken here.
            var time = bgm.time;
            Bgm(SoundEvent.PlayNow, "bgm_top");
            Frames(3);
            Assert.True(bgm.time > time);

            // StopNow needs no filename; an empty one is passed.
            Messenger.Publish(SoundManagementRequest.CreateBGMRequest(SoundEvent.StopNow, "", false));
            Assert.True(Host.StepUntil(() => !bgm.isPlaying, 10));
            AssertNoErrors();
        }

        [Fact]
        public void StopFadeLowersTheVolumeStopsAndRestoresTheSavedVolumes()
        {
            Boot();
            Bgm(SoundEvent.PlayNow, "bgm_top");
            Assert.True(Host.StepUntil(() => Playing(bgm, "bgm_top"), 10));
            // Set straight on the source and not saved, so the restore after the fade is expected
            // to bring voice back to 1.
            voice.volume = 0.1f;

            Messenger.Publish(SoundManagementRequest.CreateBGMRequest(SoundEvent.StopFade, "", false));
            // The fade starts from the default 0.6 and drops gradually: two frames later the clip
            // still plays at a lower volume.
            Assert.True(Host.StepUntil(() => bgm.volume < 0.6f, 10));
            var lowered = bgm.volume;
            Frames(2);
            Assert.True(bgm.isPlaying);
            Assert.True(bgm.volume < lowered);

            Assert.True(Host.StepUntil(() => !bgm.isPlaying, 30));
            // After the stop every source is back at its saved default, 0.6, 0.4 and 1, including
            // the voice changed by hand.
            Assert.Equal(new[] { 0.6f, 0.4f, 1f }, new[] { bgm.volume, se.volume, voice.volume });
            AssertNoErrors();
        }

        [Fact]
        public void PlayFadeFadesTheOldClipOutBeforeTheNewOne()
        {
            Boot();
            Bgm(SoundEvent.PlayNow, "bgm_top");
            Assert.True(Host.StepUntil(() => Playing(bgm, "bgm_top"), 10));

            Bgm(SoundEvent.PlayFade, "bgm_battle");
            var volumes = new List<float>();
            Assert.True(Host.StepUntil(() =>
            {
                // Volumes are sampled only while the old clip is still the one playing, tracing
                // the fade-out frame by frame.
                if (Playing(bgm, "bgm_top")) volumes.Add(bgm.volume);
                return Playing(bgm, "bgm_battle");
            }, 40));
            // More than ten samples show a gradual fade rather than a cut, and the last one under
            // 0.1 shows it came close to silence before the switch.
            Assert.True(volumes.Count > 10);
            Assert.True(volumes[volumes.Count - 1] < 0.1f);
            // The new clip starts at the full default 0.6 and loops.
            Assert.Equal(0.6f, bgm.volume);
            Assert.True(bgm.loop);
            AssertNoErrors();
        }

        [Fact]
        public void PlayNextWaitsForANonLoopingClipButReplacesALoopingOne()
        {
            // 22050 samples at 44100 Hz make a 0.5 second clip; the wait check below allows 0.45 s
            // for frame stepping.
            Host.RegisterAsset("bgm_jingle", AudioClip.Create("bgm_jingle", 22050, 1, 44100, false));
            Boot();
            // Loop false lets the jingle end, which PlayNext waits for.
            Bgm(SoundEvent.PlayNow, "bgm_jingle", false);
            Assert.True(Host.StepUntil(() => Playing(bgm, "bgm_jingle"), 10));
            var started = Time.unscaledTime;

            Bgm(SoundEvent.PlayNext, "bgm_top");
            Assert.True(Host.StepUntil(() => Playing(bgm, "bgm_top"), 30));
            // bgm_top starts only after about the jingle's half second has run out.
            Assert.True(Time.unscaledTime - started >= 0.45f);

            // A looping clip never ends, so the next one starts at once.
            Bgm(SoundEvent.PlayNext, "bgm_battle");
            // bgm_top loops, so PlayNext must replace it within five steps instead of waiting.
            Assert.True(Host.StepUntil(() => Playing(bgm, "bgm_battle"), 5));
            AssertNoErrors();
        }

        [Fact]
        public void SEAndVoicePlayOnTheirOwnSourcesBesideTheBGM()
        {
            Boot();
            Bgm(SoundEvent.PlayNow, "bgm_top");
            se.loop = true; // left on by an earlier clip: an SE request plays once all the same
            Messenger.Publish(SoundManagementRequest.CreateSERequest("se_ping"));
            Messenger.Publish(SoundManagementRequest.CreateVoiceRequest("voice_player1_turn"));
            Assert.True(Host.StepUntil(() => Playing(bgm, "bgm_top") && Playing(se, "se_ping") && Playing(voice, "voice_player1_turn"), 10));
            // The SE request clears the loop flag set above, and the voice source does not loop
            // either.
            Assert.False(se.loop);
            Assert.False(voice.loop);

            // The one-shot sounds end with their clips; the BGM goes on.
            Frames(31);
            Assert.False(se.isPlaying);
            Assert.False(voice.isPlaying);
            Assert.True(Playing(bgm, "bgm_top"));
            AssertNoErrors();
        }

        [Fact]
        public void PlayerComponentsPublishOnStartClickAndToggle()
        {
            Boot();
            using (RecordRequests())
            {
                // The holder stays inactive while the players are added and their fields set, so
                // none of them starts before its filename is in place.
                var holder = Make("Players");
                holder.SetActive(false);
                Set(Child(holder, "Button", typeof(ButtonSEPlayer)).GetComponent<ButtonSEPlayer>(), "SEFilename", "se_button");
                Set(Child(holder, "Toggle", typeof(ToggleSEPlayer)).GetComponent<ToggleSEPlayer>(), "SEFilename", "se_toggle");
                Set(Child(holder, "SE", typeof(SEPlayer)).GetComponent<SEPlayer>(), "SEFilename", "se_open");
                Set(Child(holder, "Voice", typeof(VoicePlayer)).GetComponent<VoicePlayer>(), "VoiceFilename", "voice_hello");
                // Set returns the component, so three nested calls set prefix, minimum and maximum
                // on one player.
                var variation = Set(Set(Set(Child(holder, "Variation", typeof(VoiceVariationPlayer)).GetComponent<VoiceVariationPlayer>(),
                    "VoicePrefix", "voice_count"), "VoicePostfixMinNum", 1), "VoicePostfixMaxNum", 3);
                holder.SetActive(true);
                // Activating alone publishes nothing; the start requests come on the next frame,
                // and only from the SE and voice players, not from the button and toggle players.
                Assert.Empty(requested);
                Frames(1);
                Assert.Equal(new[] { "se_open", "voice_hello" }, requested);

                requested.Clear();
                holder.GetComponentInChildren<Button>().onClick.Invoke();
                var toggle = holder.GetComponentInChildren<Toggle>();
                // The toggle player publishes on every value change, on and off alike, hence two
                // se_toggle entries.
                toggle.isOn = true;
                toggle.isOn = false;
                Assert.Equal(new[] { "se_button", "se_toggle", "se_toggle" }, requested);

                // The variation covers min..max inclusive.
                requested.Clear();
                // A fixed seed makes the 60 draws repeatable; the sorted set drops repeats, so
                // exactly three names show that both 1 and 3 are drawn and nothing outside them.
                UnityEngine.Random.InitState(1);
                for (int i = 0; i < 60; i++) variation.PlayVoice();
                Assert.Equal(new[] { "voice_count1", "voice_count2", "voice_count3" }, new SortedSet<string>(requested));

                requested.Clear();
                // With an empty prefix PlayVoice publishes no request at all.
                Set(variation, "VoicePrefix", "");
                variation.PlayVoice();
                Assert.Empty(requested);
            }
            AssertNoErrors();
        }
    }
}
