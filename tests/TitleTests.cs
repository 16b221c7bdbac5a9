/*
 * Tests the PreTitle, Title and CharacterMake views. Each test instance subscribes in its
 * constructor to every sound and scene request published, so the asserts can read what a view
 * asked for and not only what played. LastSceneRequest unfolds the last scene request's chain of
 * sub-requests. MoveTo boots with no scene and publishes a move, as the game does.
 * MoveToCharacterMake builds the character window with its name field, three toggle groups of
 * three choices and OK button before moving there.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Pelraro;
using Pelraro.Messaging;
using Pelraro.Messaging.Request;
using Pelraro.Sound;
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Whispered.Model;
using Whispered.View;
using Whispered.View.CharacterMake;
using Whispered.View.Title;
using Xunit;

namespace Whispered.Tests
{
    /// <summary>PreTitleView, TitleView and CharacterMakeView.</summary>
    public class TitleTests : GameTest, IDisposable
    {
        readonly List<SoundManagementRequest> sounds = new List<SoundManagementRequest>();
        readonly List<SceneOperationRequest> scenes = new List<SceneOperationRequest>();
        /// <summary>
        /// Holds both subscriptions so one disposal at the end of the test stops collecting into
        /// the lists.
        /// </summary>
        readonly IDisposable receivers;

        public TitleTests()
        {
            receivers = new CompositeDisposable(
                Messenger.Receive<SoundManagementRequest>().Subscribe(sounds.Add),
                Messenger.Receive<SceneOperationRequest>().Subscribe(scenes.Add));
        }

        /// <summary>
        /// The class lists IDisposable itself, so the interface call reaches this method and not
        /// the hidden base one; it ends the subscriptions and then runs the base teardown.
        /// </summary>
        public new void Dispose()
        {
            receivers.Dispose();
            base.Dispose();
        }

        /// <summary>The scene operations of the last request, in chain order (innermost first).</summary>
        string[] LastSceneRequest()
        {
            var list = new List<string>();
            // The chain runs from the published request through each SubSceneRequest, and
            // inserting at 0 reverses it. For Home, the published request is Status Add, its
            // sub-request Menu Add, and that one's sub-request Top Move.
            for (var r = scenes.Last(); r != null; r = r.SubSceneRequest) list.Insert(0, r.SceneName + " " + r.Operation);
            return list.ToArray();
        }

        /// <summary>
        /// The three-step chain a move to the home screen is expected to publish, innermost first.
        /// </summary>
        static readonly string[] Home = { "Top Move", "Menu Add", "Status Add" };

        /// <summary>Boots with no first scene and moves to the scene as the game's scene requests do.</summary>
        static void MoveTo(string scene)
        {
            Host.Boot(null);
            Messenger.Publish(new SceneOperationRequest(scene, SceneOperation.Move));
            // The loading window is on right after publishing, before any frame; tests then check
            // that the view turns it off.
            Assert.True(LoadingWindowManager.Instance.gameObject.activeSelf);
            Assert.True(Host.StepUntil(() => ActiveScene == scene, 10));
        }

        // ---- PreTitle ----

        [Fact]
        public void PreTitlePlaysItsBgmAndTheOpeningVoiceAndClearsTheLoadingWindow()
        {
            Host.RegisterScene("PreTitle", () => Set(Make("PreTitleView").AddComponent<PreTitleView>(), "BGMFilename", "bgm_opening"));
            MoveTo("PreTitle");
            AudioSource bgm = Source("BGMSource"), voice = Source("VoiceSource");

            Assert.True(Host.StepUntil(() => bgm.isPlaying && voice.isPlaying, 10));
            Assert.Equal("bgm_opening", bgm.clip.name);
            Assert.True(bgm.loop);
            Assert.Equal("PreTitleVoice", voice.clip.name);
            // Channel and filename of each request in publish order: the BGM first, then the
            // opening voice.
            Assert.Equal(new[] { "BGM bgm_opening", "Voice PreTitleVoice" }, sounds.Select(s => s.Channel + " " + s.Filename));
            Assert.False(LoadingWindowManager.Instance.gameObject.activeSelf);
            AssertNoErrors();
        }

        // ---- Title ----

        [Fact]
        public void TitleShowsVersionAndModelImagesAndATapGoesToCharacterMakeOrHome()
        {
            TitleView title = null;
            Image background = null, logo = null;
            TextMeshProUGUI version = null;
            Directory.CreateDirectory(SaveFolder);
            // TitleModel is read from the save folder, so the master copy is put there first.
            File.Copy(Path.Combine(Host.ContentFolder, "TitleModel"), Path.Combine(SaveFolder, "TitleModel"));
            Host.RegisterScene("Title", () =>
            {
                var canvas = Make("TitleCanvas");
                background = Child(canvas, "Background", typeof(Image)).GetComponent<Image>();
                logo = Child(canvas, "Logo", typeof(Image)).GetComponent<Image>();
                version = Child(canvas, "Version", typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>();
                title = canvas.AddComponent<TitleView>();
                Set(title, "_ViewModelClassName", ClassCatalog.VIEWMODEL.TitleViewModel);
                Set(title, "_BackgroundImage", background);
                Set(title, "_LogoImage", logo);
                Set(title, "_VersionText", version);
            });
            MoveTo("Title");
            // The version text is already set right after the move, before the loading window has
            // cleared.
            Assert.Equal("Ver. " + Application.version, version.text);
            Assert.True(Host.StepUntil(() => !LoadingWindowManager.Instance.gameObject.activeSelf, 10));
            Assert.Equal("bg_title", background.sprite.name);
            Assert.Equal("logo_title", logo.sprite.name);
            // A title model built after another model's static constructor set the shared file path.
            typeof(AbstractModel).GetProperty("FilePath", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, "TopModel");
            Assert.Equal("bg_title", new Whispered.Model.Master.Setting.TitleModel().BackgroundFilename);

            // With no UserData file in the save folder, the tap moves to CharacterMake.
            title.OnCkilcScreen();
            Assert.Equal(new[] { "CharacterMake Move" }, LastSceneRequest());

            // Any UserData file, even an empty JSON object, makes the next tap go home instead.
            File.WriteAllText(Path.Combine(SaveFolder, "UserData"), "{}");
            title.OnCkilcScreen();
            Assert.Equal(Home, LastSceneRequest());
            AssertNoErrors();
        }

        // ---- CharacterMake ----

        CharacterMakeView make;
        InputField nameField;
        Button ok;
        Toggle[][] choices;

        void MoveToCharacterMake()
        {
            Host.RegisterScene("CharacterMake", () =>
            {
                var window = Make("CharacterMake");
                // The InputField needs an Image and a child Text as its text component; the view
                // is given that Text as NameBox.
                nameField = Child(window, "NameInput", typeof(Image), typeof(InputField)).GetComponent<InputField>();
                nameField.textComponent = Child(nameField.gameObject, "Text", typeof(Text)).GetComponent<Text>();
                var groups = new[] { "CharacterVisual", "CharacterVoice", "GenderIdentity" }
                    .Select(n => Child(window, n, typeof(ToggleGroup)).GetComponent<ToggleGroup>()).ToArray();
                // choices[group][i] holds the toggles labelled 1 to 3, so index 1 means the value
                // 2. Only the voice group's toggles get a voice preview player, which is given the
                // label and is called on each value change.
                choices = groups.Select(group => Enumerable.Range(1, 3).Select(i =>
                {
                    var toggle = Child(group.gameObject, "Toggle" + i, typeof(Toggle)).GetComponent<Toggle>();
                    toggle.group = group;
                    var label = Child(toggle.gameObject, "Label", typeof(Text)).GetComponent<Text>();
                    label.text = i.ToString();
                    if (group.name == "CharacterVoice")
                    {
                        var player = Set(toggle.gameObject.AddComponent<SelectCharacterVoicePlayer>(), "valueText", label);
                        toggle.onValueChanged.AddListener(player.OnValueChanged);
                    }
                    return toggle;
                }).ToArray()).ToArray();
                ok = Child(window, "OK", typeof(Button)).GetComponent<Button>();
                make = window.AddComponent<CharacterMakeView>();
                Set(make, "NameBox", nameField.textComponent);
                Set(make, "CharacterVisual", groups[0]);
                Set(make, "CharacterVoice", groups[1]);
                Set(make, "GenderIdentity", groups[2]);
                Set(make, "ActivateButton", ok);
            });
            MoveTo("CharacterMake");
            // Two frames let the view fill the fields from the user data and settle OK's state.
            Frames(2);
        }

        /// <summary>Steps frames and checks OK's state in each of them.</summary>
        void AssertOkStays(bool interactable, int frames = 5)
        {
            for (int i = 0; i < frames; i++)
            {
                // OK is checked after each single frame, so a state that flips for only one frame
                // still fails.
                Host.Step();
                Assert.Equal(interactable, ok.interactable);
            }
        }

        static Dictionary<string, string> SavedUserData(string folder)
        {
            // Values come back as strings in the key order given, which is the order the tests
            // compare against.
            var node = SimpleJSON.JSON.Parse(File.ReadAllText(Path.Combine(folder, "UserData")));
            return new[] { "Name", "Attack", "Agility", "HP", "Defence", "CharacterType", "VoiceType", "GenderIdentity" }
                .ToDictionary(k => k, k => node[k].Value);
        }

        [Fact]
        public void CharacterMakeEnablesOkOnlyWhenAllIsGivenAndSavesTheNewCharacter()
        {
            var user = ModelManager.Instance.UserData;
            // An empty name starts a new character; the stats set to 1 here are not what gets
            // saved.
            user.Name = "";
            user.Attack = user.Agility = user.HP = user.Defence = 1;
            MoveToCharacterMake();
            Assert.False(LoadingWindowManager.Instance.gameObject.activeSelf);
            AssertOkStays(false);

            nameField.text = "Aki";
            AssertOkStays(false);
            // Toggles 2 and 3 in the first two groups; with only two of the three groups chosen,
            // OK stays off.
            choices[0][1].isOn = true;
            choices[1][2].isOn = true;
            AssertOkStays(false);
            choices[2][0].isOn = true;
            AssertOkStays(true);
            // Clearing the name turns OK off again even though every group is chosen.
            nameField.text = "";
            AssertOkStays(false);
            nameField.text = "Aki";
            AssertOkStays(true);

            make.OnClickOKButton();
            var saved = SavedUserData(SaveFolder);
            // The new character gets 482, 100, 2000 and 128 whatever the stats of 1 set above,
            // plus the choices 2, 3 and 1 from the toggles at indexes 1, 2 and 0.
            Assert.Equal(new[] { "Aki", "482", "100", "2000", "128", "2", "3", "1" }, saved.Values);
            Assert.Equal(Home, LastSceneRequest());
            AssertNoErrors();
        }

        [Fact]
        public void ModifyShowsTheSavedCharacterAndSavesTheChangesKeepingTheStats()
        {
            var user = ModelManager.Instance.UserData;
            user.Name = "Aki";
            user.Attack = 600; user.Agility = 110; user.HP = 2100; user.Defence = 140;
            user.CharacterType = 2; user.VoiceType = 1; user.GenderIdentity = 3;
            MoveToCharacterMake();
            Assert.Equal("Aki", nameField.text);
            // Nine flags, three per group: CharacterType 2, VoiceType 1 and GenderIdentity 3 turn
            // on the second, first and third toggles.
            Assert.Equal(new[] { false, true, false, true, false, false, false, false, true }, choices.SelectMany(g => g.Select(t => t.isOn)));
            AssertOkStays(true);

            choices[1][1].isOn = true;
            nameField.text = "Mio";
            // Modify saves the new name and voice 2 but keeps the stats 600, 110, 2100 and 140,
            // then closes the window a frame later.
            make.OnClickOKButtonModify();
            Frames(1);
            Assert.True(make == null);
            Assert.Equal(new[] { "Mio", "600", "110", "2100", "140", "2", "2", "3" }, SavedUserData(SaveFolder).Values);
            // Only MoveTo's request was published, so modifying moves to no scene.
            Assert.Empty(scenes.Skip(1));
            AssertNoErrors();
        }

        [Fact]
        public void TurningAVoiceChoiceOnPreviewsThatVoice()
        {
            ModelManager.Instance.UserData.Name = "";
            MoveToCharacterMake();
            // Turning the third toggle on turns the second off through the group; only turning a
            // toggle on publishes, so two voice requests are expected, each named from its label's
            // digit.
            choices[1][1].isOn = true;
            choices[1][2].isOn = true;
            Assert.Equal(new[] { "voice_player2_turn", "voice_player3_turn" }, sounds.Where(s => s.Channel == SoundChannel.Voice).Select(s => s.Filename));
            AssertNoErrors();
        }
    }
}
