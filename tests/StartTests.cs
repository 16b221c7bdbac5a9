/*
 * Runs the Initializer the way a real start would. BootInitializeScene registers an Initialize
 * scene holding a hidden accept window and an Initializer wired to it, then boots into that scene.
 * The tests check what the start copies to the save folder, how the terms window answers accept,
 * decline and the terms link, and which scene follows.
 */
using System.IO;
using System.Linq;
using Pelraro;
using Pelraro.Sound;
using UnityEngine;
using Xunit;

namespace Whispered.Tests
{
    /// <summary>Initializer, started as the player starts it.</summary>
    public class StartTests : GameTest
    {
        Initializer initializer;
        GameObject acceptWindow;

        void BootInitializeScene()
        {
            // The accept window begins inactive; the tests expect the Initializer to turn it on
            // only while the terms are not yet accepted.
            Host.RegisterScene("Initialize", () =>
            {
                acceptWindow = Make("AcceptWindow");
                acceptWindow.SetActive(false);
                initializer = Set(Make("Initializer").AddComponent<Initializer>(), "AcceptWindow", acceptWindow);
            });
            Host.Boot("Initialize");
        }

        [Fact]
        public void StartCopiesMasterDataAsksOnceForTheTermsAndMovesToTitle()
        {
            BootInitializeScene();
            Assert.True(Host.StepUntil(() => acceptWindow.activeSelf));
            // Each master data file must reach the save folder byte for byte before the player
            // answers the terms.
            foreach (var address in new[] { "TitleModel", "TopModel", "TrainingSelectModel", "HorkeukamuiStatus" })
                Assert.Equal(File.ReadAllBytes(Path.Combine(Host.ContentFolder, address)), File.ReadAllBytes(Path.Combine(SaveFolder, address)));

            initializer.OnClickTermOfService();
            Assert.True(Host.StepUntil(() => Host.OpenedUrls.Count == 1));
            Assert.Equal(File.ReadAllText(Path.Combine(Host.ContentFolder, "TermsOfService")), Host.OpenedUrls[0]);

            initializer.OnClickAccept();
            Assert.True(Host.StepUntil(() => ActiveScene == "Title"));
            Assert.Equal(new[] { "Title" }, LoadedScenes);
            // The loading window and sound manager outlive the scene move by sitting in
            // DontDestroyOnLoad.
            Assert.Equal("DontDestroyOnLoad", LoadingWindowManager.Instance.gameObject.scene.name);
            Assert.Equal("DontDestroyOnLoad", SoundManager.Instance.gameObject.scene.name);
            AssertNoErrors();

            // A second start remembers the accepted terms.
            Host.Reset();
            // The acceptance must survive Host.Reset, so this second start goes straight to Title
            // without showing the window.
            RegisterStartPrefabs();
            BootInitializeScene();
            Assert.True(Host.StepUntil(() => ActiveScene == "Title"));
            Assert.False(acceptWindow.activeSelf);
            AssertNoErrors();
        }

        [Fact]
        public void DecliningTheTermsQuits()
        {
            BootInitializeScene();
            Assert.True(Host.StepUntil(() => acceptWindow.activeSelf));
            initializer.OnClickNoAccept();
            // Quitting is requested at once, and no scene move follows even 30 frames later.
            Assert.True(Host.QuitRequested);
            Frames(30);
            Assert.Equal("Initialize", ActiveScene);
        }

        [Fact]
        public void StartSettingWithoutTheStageLineMovesToPreTitleWithItsBgmAndVoice()
        {
            var content = Path.Combine(SaveFolder, "content");
            Directory.CreateDirectory(content);
            foreach (var file in Directory.GetFiles(Host.ContentFolder)) File.Copy(file, Path.Combine(content, Path.GetFileName(file)));
            // The copied content's StartSetting is replaced with only the text "Opening first",
            // which sends the start to PreTitle instead of Title.
            File.WriteAllText(Path.Combine(content, "StartSetting"), "Opening first");
            Host.ContentFolder = content;
            // Marks the terms as accepted so the accept window does not hold up the start.
            PlayerPrefs.SetInt("Team_of_service_accept", 1);
            Host.RegisterScene("PreTitle", () => Set(Make("PreTitleView").AddComponent<Whispered.View.PreTitleView>(), "BGMFilename", "bgm_opening"));

            BootInitializeScene();
            Assert.True(Host.StepUntil(() => ActiveScene == "PreTitle"));
            // The start's SoundManager plays the BGM and the opening voice on their own sources.
            Assert.True(Host.StepUntil(() => Source("BGMSource").isPlaying && Source("VoiceSource").isPlaying, 10));
            // Five more frames check that both sources keep their clips and go on playing.
            Frames(5);
            Assert.Equal(new[] { "bgm_opening", "PreTitleVoice" }, new[] { Source("BGMSource").clip.name, Source("VoiceSource").clip.name });
            Assert.True(Source("BGMSource").isPlaying && Source("VoiceSource").isPlaying);
            AssertNoErrors();
        }
    }
}
