/*
 * Runs the Training flow end to end in a hosted game and checks what it sends and shows. Prepare
 * registers the prefab factories, boots the host, writes the exercise setting, fetches and resets
 * the view model through the messenger, resets the growth singleton and then calls Listen. Listen
 * turns messenger traffic into the shared lists and counters that the tests assert on. Each prefab
 * factory stores the objects it builds in fields, so a test can press buttons and read texts;
 * those fields stay null until the host instantiates the prefab, which is why the tests wait with
 * Until.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Pelraro;
using Pelraro.Counter;
using Pelraro.Input;
using Pelraro.Messaging;
using Pelraro.Messaging.Request;
using Pelraro.Sound;
using Pelraro.Text;
using Pelraro.UI;
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Whispered.Model;
using Whispered.View;
using Whispered.View.Training;
using Whispered.ViewModel;
using Whispered.ViewModel.Training;
using Xunit;

namespace Whispered.Tests
{
    /// <summary>The Training scene and its prefabs, the counters, the rest timer, give up and the result.</summary>
    public class TrainingSessionTests : GameTest, IDisposable
    {
        /// <summary>
        /// Written into the _ViewModelClassName field of the view, the pre-start window and the
        /// controller; the session test checks that the touch setter ends up with the same instance
        /// that Prepare returned.
        /// </summary>
        const ClassCatalog.VIEWMODEL VM = ClassCatalog.VIEWMODEL.TrainingViewModel;
        readonly List<IDisposable> subscriptions = new List<IDisposable>();
        /// <summary>
        /// voices and ses collect the filenames of sound requests on the Voice and SE channels;
        /// homes collects each scene request chain that begins with Top:Move, joined with commas.
        /// </summary>
        readonly List<string> voices = new List<string>(), ses = new List<string>(), homes = new List<string>();
        /// <summary>
        /// Each is raised by one per CountCompleteRequest or IntervalCompleteRequest seen after
        /// Listen.
        /// </summary>
        int countCompletes, intervalCompletes;

        TrainingView view;
        GameObject giveUpWindow, giveUpButton, lectureWindow, resultWindow;
        PreStartWindowManager prestart;
        Image lectureImage;
        Button lectureLeft, lectureRight;
        TouchCounter touch;
        TouchDetectionSettingSetter touchSetter;
        CollideScreenEdgeCounter tilt;
        TextMeshProUGUI touchText, timeText, restText, edgeText;
        /// <summary>
        /// Filled by the ResultWindow factory and keyed by field name, so the asserts can read each
        /// text by the name of its setter field.
        /// </summary>
        readonly Dictionary<string, TextMeshProUGUI> result = new Dictionary<string, TextMeshProUGUI>();
        /// <summary>
        /// AgiAfter and TrainingContent are left out because they are appended when the window is
        /// built and asserted on their own (colour and text), while these seven are compared in
        /// order with the expected numbers.
        /// </summary>
        static readonly string[] ResultFields = { "AtkBefore", "AtkAfter", "DefBefore", "DefAfter", "HPBefore", "HPAfter", "AgiBefore" };

        /// <summary>
        /// Subscriptions are disposed before the base cleanup so no handler writes into the lists
        /// during teardown. IsPause is cleared here as well, so a test that ends while paused does
        /// not leave time stopped.
        /// </summary>
        void IDisposable.Dispose()
        {
            subscriptions.ForEach(s => s.Dispose());
            TimeManager.Instance.IsPause = false;
            Dispose();
        }

        /// <summary>The exercise as the select scene and its configurator leave it.</summary>
        ITrainingViewModel Prepare(string training, int set, int rep, int interval, int method)
        {
            // The prefabs must be registered before the host instantiates them. Boot is given no
            // scene; a test then opens the Training scene or instantiates a prefab itself.
            RegisterPrefabs();
            Host.Boot(null);
            var setting = ModelManager.Instance.GetTrainingSetting(training);
            // The DetectionMethod index picks an entry from the controller's array in
            // RegisterPrefabs: 0 touch, 1 tilt, 2 time, as the tests use them.
            setting.Set = set; setting.Rep = rep; setting.Interval = interval; setting.DetectionMethod = method;
            var requester = new object();
            // The fresh object serves only as a key: the request's result hands back the instance
            // created for that requester.
            var vm = (ITrainingViewModel)Messenger.InstanceRequest(new InstanceRequest(ClassCatalog.VIEWMODEL_CATALOG[VM], requester)).Result.GetRequestObject(requester);
            vm.Reset();
            vm.SetTrainingMotion(training);
            var growth = TrainingCharacterGrowth.Instance;
            // The growth singleton is reset and given the same training, set and rep, so
            // AgilityGrowth read later reflects only this session.
            growth.Reset(); growth.TrainingName = training; growth.Set = set; growth.Rep = rep;
            TimeManager.Instance.IsPause = false;
            Listen();
            return vm;
        }

        void Listen()
        {
            // A request on any channel other than Voice or SE goes into a throwaway list and is
            // not recorded.
            subscriptions.Add(Messenger.Receive<SoundManagementRequest>().Subscribe(r =>
                (r.Channel == SoundChannel.Voice ? voices : r.Channel == SoundChannel.SE ? ses : new List<string>()).Add(r.Filename)));
            subscriptions.Add(Messenger.Receive<CountCompleteRequest>().Subscribe(_ => countCompletes++));
            subscriptions.Add(Messenger.Receive<IntervalCompleteRequest>().Subscribe(_ => intervalCompletes++));
            subscriptions.Add(Messenger.Receive<SceneOperationRequest>().Subscribe(r =>
            {
                var chain = new List<string>();
                // Follows the SubSceneRequest links, giving e.g. "Top:Move,Status:Add,Menu:Add".
                for (; r != null; r = r.SubSceneRequest) chain.Add(r.SceneName + ":" + r.Operation);
                // Only chains headed by a move to Top count as going home; the "Training:Move"
                // published by OpenTrainingScene is not recorded.
                if (chain[0] == "Top:Move") homes.Add(string.Join(",", chain));
            }));
        }

        /// <summary>Starts the Training scene as the select scene's decide button does.</summary>
        void OpenTrainingScene()
        {
            // The canvas starts with the give-up window and button hidden; the asserts later check
            // when the session shows the button. Set returns its target, which lets the field
            // writes on the view be chained.
            Host.RegisterScene("Training", () =>
            {
                var canvas = Make("UICanvas", typeof(RectTransform), typeof(Canvas));
                giveUpWindow = Child(canvas, "GiveUpWindow");
                giveUpWindow.SetActive(false);
                giveUpButton = Child(canvas, "GiveUpButton", typeof(Button));
                giveUpButton.SetActive(false);
                view = Make("TrainingView").AddComponent<TrainingView>();
                Set(Set(Set(view, "_ViewModelClassName", VM), "_UICanvas", canvas), "GiveUpWindow", giveUpWindow);
                Set(view.GetComponent<TrainingSetManager>(), "GiveUpButton", giveUpButton.GetComponent<Button>());
            });
            Messenger.Publish(new SceneOperationRequest("Training", SceneOperation.Move));
            // Waits up to 60 frames until the pre-start factory has run and the "trainingStart"
            // voice has been requested.
            Until(() => prestart != null && voices.Contains("trainingStart"), 60);
        }

        void RegisterPrefabs()
        {
            Host.RegisterPrefab("PrestartWindow", () =>
            {
                var root = Make("PrestartWindow", typeof(DestroyEvent));
                lectureWindow = Child(root, "LectureWindow");
                lectureImage = Child(lectureWindow, "LectureImage", typeof(Image)).GetComponent<Image>();
                lectureLeft = Child(lectureWindow, "Left", typeof(Button)).GetComponent<Button>();
                lectureRight = Child(lectureWindow, "Right", typeof(Button)).GetComponent<Button>();
                lectureWindow.SetActive(false);
                // The four lecture objects are written into the manager's fields by name; the
                // lecture window starts hidden so that OnClickLecture is what shows it.
                prestart = Set(Set(Set(Set(Set(root.AddComponent<PreStartWindowManager>(), "_ViewModelClassName", VM),
                    "LectureWindow", lectureWindow), "LectureImage", lectureImage), "LectureLeft", lectureLeft), "LectureRight", lectureRight);
                return root;
            });
            Host.RegisterPrefab("TrainingPrefab", () =>
            {
                var root = Make("TrainingPrefab");
                // A single object carries the counter, its text, sound and detection setter; the
                // Button forwards each click to touch.OnClick, so a test can count reps with
                // onClick.Invoke.
                var touchGo = Child(root, "Touch", typeof(TextMeshProUGUI), typeof(TouchCounter), typeof(CountText), typeof(CountSoundPlayer), typeof(TouchDetectionSettingSetter), typeof(Button));
                touch = touchGo.GetComponent<TouchCounter>();
                touchText = touchGo.GetComponent<TextMeshProUGUI>(); // CountText looks its text up itself
                touchSetter = Set(touchGo.GetComponent<TouchDetectionSettingSetter>(), "touchCounter", touch);
                touchGo.GetComponent<Button>().onClick.AddListener(touch.OnClick);
                var tiltGo = Child(root, "Tilt", typeof(RectTransform), typeof(Canvas));
                tilt = EdgeObject(tiltGo, typeof(AccelerationAngreTranslate));
                // The tilt ball counts round trips on the vertical axis, with a start and end
                // angle allowance of 9 on its translate component.
                Set(Set(Set(tilt, "roundTripVertical", true).GetComponent<AccelerationAngreTranslate>(), "startAngleAllowances", 9), "endAngleAllowances", 9);
                var timeGo = Child(root, "Time", typeof(TextMeshProUGUI), typeof(TimeCounter), typeof(TimeCountText), typeof(TimeCountSoundPlayer));
                timeText = timeGo.GetComponent<TextMeshProUGUI>(); // and so does TimeCountText
                // All three method objects start inactive; the controller's DetectionMethod array
                // below keeps the order touch, tilt, time that the setting's index selects from.
                foreach (var method in new[] { touchGo, tiltGo, timeGo }) method.SetActive(false);
                var controller = root.AddComponent<TrainingController>();
                Set(Set(Set(controller, "_ViewModelClassName", VM), "DetectionMethod", new[] { touchGo, tiltGo, timeGo }), "Horkeukamui", Child(root, "Horkeukamui"));
                return root;
            });
            Host.RegisterPrefab("IntervalTimer", IntervalTimer);
            Host.RegisterPrefab("ResultWindow", () =>
            {
                resultWindow = Make("ResultWindow", typeof(DestroyEvent));
                var setter = resultWindow.AddComponent<ResultWindowSetter>();
                // Each text is stored both in result and in the setter's field of the same name,
                // nine in all.
                foreach (var field in ResultFields.Append("AgiAfter").Append("TrainingContent"))
                    Set(setter, field, result[field] = Child(resultWindow, field, typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>());
                return resultWindow;
            });
        }

        /// <summary>
        /// Also used on its own as the Training scene in the interval test. Its SE filename
        /// "se_countdown" is the one the session and interval asserts expect.
        /// </summary>
        GameObject IntervalTimer()
        {
            var root = Make("IntervalTimer");
            var timer = Child(root, "Timer", typeof(TextMeshProUGUI), typeof(IntervalTimeCounter), typeof(TimeCountText), typeof(IntervalTimerSoundPlayer));
            restText = Shown<TimeCountText>(timer);
            Set(timer.GetComponent<IntervalTimerSoundPlayer>(), "SEFilename", "se_countdown");
            return root;
        }

        /// <summary>A ball that the tilt moves on a 640 x 1136 canvas.</summary>
        CollideScreenEdgeCounter EdgeObject(GameObject canvas, Type translate)
        {
            // With a 640 x 1136 canvas the ball stops at ±320 in x and ±568 in y, the positions
            // the edge tests assert.
            canvas.GetComponent<RectTransform>().sizeDelta = new Vector2(640, 1136);
            var ball = Child(canvas, "Ball", typeof(TextMeshProUGUI), typeof(CollideScreenEdgeCounter), typeof(MoveLimiter), translate, typeof(CollideCountText), typeof(CollideCountSoundPlayer));
            edgeText = Shown<CollideCountText>(ball);
            return ball.GetComponent<CollideScreenEdgeCounter>();
        }

        static TextMeshProUGUI Shown<T>(GameObject go) where T : Component
        {
            // Points the T component's TextMeshPro field at the object's own text, and returns
            // that text so the test can read what T writes.
            return Set(go.GetComponent<T>(), "TextMeshPro", go.GetComponent<TextMeshProUGUI>()).GetComponent<TextMeshProUGUI>();
        }

        /// <summary>
        /// Counts the recorded vibrate calls with argument 50; tests take a baseline first and
        /// assert the difference.
        /// </summary>
        static int Vibrations { get { return AndroidJavaObject.Calls.Count(c => c.Method == "vibrate" && (long)c.Args[0] == 50); } }

        static void Until(Func<bool> condition, int maxFrames, float deltaTime = 1f / 30f)
        {
            // StepUntil advances up to maxFrames frames of deltaTime (1/30 s by default); when the
            // condition is still false, the host's errors are joined into the failure message.
            Assert.True(Host.StepUntil(condition, maxFrames, deltaTime), string.Join("\n", Host.Errors));
        }

        [Fact]
        public void ASessionRunsItsSetsAndRestsThenShowsTheResultGrowsTheCharacterAndGoesHome()
        {
            // Two sets of three reps, a 2 s interval and method 0 (touch).
            var vm = Prepare("Squat", 2, 3, 2, 0);
            var user = ModelManager.Instance.UserData;
            user.Name = "Tester"; user.Attack = 10; user.Defence = 20; user.HP = 30; user.Agility = 99999;
            OpenTrainingScene();
            Assert.False(LoadingWindowManager.Instance.gameObject.activeSelf);

            // Lecture pages: the arrows hide at the ends.
            Func<string> page = () => lectureImage.sprite.name + ":" + lectureLeft.gameObject.activeSelf + ":" + lectureRight.gameObject.activeSelf;
            prestart.OnClickLecture();
            Assert.True(lectureWindow.activeSelf);
            Assert.Equal("Squat1:False:True", page());
            // Four clicks right from page 1 reach page 5, where only the left arrow remains.
            for (int i = 0; i < 4; i++) prestart.OnClickRight();
            Assert.Equal("Squat5:True:False", page());
            prestart.OnClickLeft();
            Assert.Equal("Squat4:True:True", page());
            prestart.OnClickCloseLecture();
            Assert.False(lectureWindow.activeSelf);
            Assert.False(giveUpButton.activeSelf);
            // Session state is waited for only after the pre-start window is destroyed, the same
            // way it is closed in the game.
            prestart.GetComponent<DestroyEvent>().Destroy();

            for (int set = 1; set <= 2; set++)
            {
                // The touch counter is waited for again in each set, up to 10 frames, before its
                // text and view model are checked.
                Until(() => touch != null && touch.isActiveAndEnabled && touchSetter.ViewModel != null, 10);
                Assert.True(giveUpButton.activeSelf);
                Assert.Same(vm, touchSetter.ViewModel);
                Assert.Equal("0", touchText.text);
                var button = touch.GetComponent<Button>();
                for (int rep = 1; rep <= 3; rep++)
                {
                    // Two frames after each click let the count text catch up.
                    button.onClick.Invoke();
                    Frames(2);
                    Assert.Equal(rep.ToString(), touchText.text);
                }
                Assert.Equal(set - 1, countCompletes);
                // Three clicks only show "3"; the fourth click is what raises countCompletes, e.g.
                // from 0 to 1 in set 1.
                button.onClick.Invoke();
                Frames(2);
                Assert.Equal(set, countCompletes);
                // Single-character voices are the spoken counts; earlier sets are skipped, three
                // per set.
                Assert.Equal(new[] { "1", "2", "3" }, voices.Where(v => v.Length == 1).Skip((set - 1) * 3));
                if (set == 1)
                {
                    // The rest runs only between sets, so it is awaited in set 1 alone: the 2 s
                    // interval ends within 90 frames, with "0.00" shown.
                    Until(() => intervalCompletes == 1, 90);
                    Assert.Equal("0.00", restText.text);
                    Assert.Equal(new[] { "se_countdown", "se_countdown" }, ses);
                }
            }

            // After the last set there is no rest; the result window appears, and its "se_getExp"
            // SE is requested.
            Until(() => resultWindow != null && ses.Contains("se_getExp"), 10);
            Assert.Equal(1, intervalCompletes);
            Assert.Equal("Squat\n3 x 2set", result["TrainingContent"].text);
            Assert.Equal(new[] { "10", "10", "20", "20", "30", "30", "99999" }, ResultFields.Select(f => result[f].text));
            Assert.Equal(new Color(1, 0, 0), result["AgiAfter"].color);
            // Ten idle frames show that nothing goes home and no history is written while the
            // result window is open.
            Frames(10);
            Assert.Empty(homes);
            Assert.Equal(1, TrainingCharacterGrowth.Instance.AgilityGrowth);
            Assert.False(File.Exists(Path.Combine(SaveFolder, "SquatHistory")));

            // Closing the result window is what sends the home chain, saves UserData and
            // SquatHistory and clears AgilityGrowth to 0.
            resultWindow.GetComponent<DestroyEvent>().Destroy();
            Until(() => homes.Count == 1, 10);
            Assert.Equal("Top:Move,Status:Add,Menu:Add", homes[0]);
            Assert.Equal(new[] { 10, 20, 30, 99999 }, new[] { user.Attack, user.Defence, user.HP, user.Agility });
            Assert.Equal(0, TrainingCharacterGrowth.Instance.AgilityGrowth);
            Assert.Contains("\"Agility\":\"99999\"", File.ReadAllText(Path.Combine(SaveFolder, "UserData")));
            Assert.Matches("\"Set\":\"2\",\"Rep\":\"3\"", File.ReadAllText(Path.Combine(SaveFolder, "SquatHistory")));
            AssertNoErrors();
        }

        [Fact]
        public void TimeCounterAdvancesByTheExercisesTimeScaleStopsWhilePausedAndCompletes()
        {
            // Method 2 selects the time counter, with two reps as its target.
            var vm = Prepare("Squat", 1, 2, 2, 2);
            // The prefab is instantiated here without the Training scene, so the player setting is
            // loaded and awaited first.
            vm.LoadPlayerSetting().Wait();
            Pelraro.Resource.ResourceLoader.Instantiate("TrainingPrefab");
            // Each unpaused 0.5 s step adds 0.20 to the shown time: 0.20, 0.40, then 0.60.
            Until(() => timeText != null && timeText.text == "0.20", 5, 0.5f);
            Host.Step(0.5f);
            Assert.Equal("0.40", timeText.text);

            TimeManager.Instance.IsPause = true;
            // Three paused steps leave the time at 0.40.
            for (int i = 0; i < 3; i++) Host.Step(0.5f);
            Assert.Equal("0.40", timeText.text);
            TimeManager.Instance.IsPause = false;
            Host.Step(0.5f);
            Assert.Equal("0.60", timeText.text);

            // The time stops at 2.00, the rep count, and completes once, having spoken "1" and
            // "2".
            Until(() => countCompletes == 1, 10, 0.5f);
            Assert.Equal("2.00", timeText.text);
            Assert.Equal(new[] { "1", "2" }, voices);
            AssertNoErrors();
        }

        [Fact]
        public void EdgeCounterCountsEachTouchPastTheCanvasEdgeAndVibrates()
        {
            // Only Listen is needed: this scene holds just the edge ball, with an end count of 2.
            Listen();
            CollideScreenEdgeCounter counter = null;
            Host.RegisterScene("Training", () => counter = Set(EdgeObject(Make("Canvas", typeof(RectTransform), typeof(Canvas)), typeof(AccelerationTranslate)), "_endCount", 2));
            Host.Boot("Training");
            int vibrations = Vibrations;

            // One frame tilted right, left, not, right again; flat in between.
            var seen = new List<string>();
            foreach (var x in new[] { 0.5f, -0.7f, 0f, 0.7f })
            {
                Input.acceleration = new Vector3(x, 0, -0.8f);
                Host.Step();
                Input.acceleration = new Vector3(0, 0, -1);
                Host.Step();
                // The ball stays where the tilt left it during the flat frame, so each entry shows
                // the last edge reached.
                seen.Add(counter.transform.localPosition.x + ":" + edgeText.text + ":" + (Vibrations - vibrations) + ":" + countCompletes);
            }
            // Traced: 0.5 reaches +320 (count 1, one vibration); -0.7 reaches -320 (count 2); 0
            // moves nothing; 0.7 reaches +320 again, which vibrates but does not count further and
            // raises countCompletes to 1 because 2 is the end count.
            Assert.Equal(new[] { "320:1:1:0", "-320:2:2:0", "-320:2:2:0", "320:2:3:1" }, seen);
            Assert.Equal(new[] { "1", "2" }, voices);
            AssertNoErrors();
        }

        [Fact]
        public void RoundTripEdgeCounterCountsEachTopThenBottomTrip()
        {
            // Method 1 selects the tilt ball, with two round trips as its target.
            var vm = Prepare("Squat", 1, 2, 2, 1);
            vm.LoadPlayerSetting().Wait();
            int vibrations = Vibrations;
            // Upright (y 1) puts the ball past the bottom, flat on its back (y 0) past the top.
            Input.acceleration = new Vector3(0, 1, 0);
            // The ball starts past the bottom, and no vibration is counted for that.
            Pelraro.Resource.ResourceLoader.Instantiate("TrainingPrefab");
            Until(() => tilt != null && tilt.isActiveAndEnabled, 5);
            var ball = tilt.transform;

            var seen = new List<string>();
            foreach (var y in new[] { 1, 0, 0, 1, 0, 1, 0, 1 })
            {
                Input.acceleration = y == 1 ? new Vector3(0, 1, 0) : new Vector3(0, 0, -1);
                Frames(2);
                seen.Add(ball.localPosition.y + ":" + edgeText.text + ":" + (Vibrations - vibrations) + ":" + countCompletes);
            }
            // Traced: each edge reached vibrates once, a repeated top adds nothing, and the count
            // rises only on a return to the bottom after the top; the third bottom after count 2
            // completes instead of counting.
            Assert.Equal(new[] { "-568:0:0:0", "568:0:1:0", "568:0:1:0", "-568:1:2:0", "568:1:3:0", "-568:2:4:0", "568:2:5:0", "-568:2:6:1" }, seen);
            Assert.Equal(new[] { "1", "2" }, voices);
            AssertNoErrors();
        }

        [Fact]
        public void IntervalTimerSoundPlayerPlaysItsSeInTheLastSecondsAndItsVoiceAtItsSetTime()
        {
            Listen();
            // Capturing restText with each request shows when in the countdown each sound came.
            var sounds = new List<string>(); // each request with the rest time shown when it came
            subscriptions.Add(Messenger.Receive<SoundManagementRequest>().Subscribe(r => sounds.Add(r.Filename + "@" + restText.text)));
            // The interval timer alone is the scene, counting down from 12 to 0 in 1 s steps.
            Host.RegisterScene("Training", () => Set(Set(IntervalTimer().GetComponentInChildren<IntervalTimeCounter>(), "_initializeCount", 12), "_endCount", 0));
            Host.Boot("Training");
            Until(() => intervalCompletes == 1, 20, 1f);
            // The start voice comes before any rest time is shown; the end voice comes at 10.00,
            // then one countdown SE per second from 5.00 to 0.00.
            Assert.Matches("^encourage_interval_start[1-5]@$", sounds[0]);
            Assert.Matches("^encourage_interval_end[1-5]@10.00$", sounds[1]);
            Assert.Equal(new[] { "5", "4", "3", "2", "1", "0" }.Select(n => "se_countdown@" + n + ".00"), sounds.Skip(2));
            AssertNoErrors();
        }

        [Fact]
        public void GivingUpPausesCancelResumesAndConfirmGoesHomeWithoutGrowthOrHistory()
        {
            Prepare("Squat", 2, 3, 2, 0);
            var user = ModelManager.Instance.UserData;
            user.Agility = 50;
            OpenTrainingScene();
            prestart.GetComponent<DestroyEvent>().Destroy();
            Until(() => touch != null && touch.isActiveAndEnabled, 10);

            // Giving up pauses time and shows the window; cancelling unpauses and hides it.
            view.OnClickGiveUp();
            Assert.True(TimeManager.Instance.IsPause);
            Assert.True(giveUpWindow.activeSelf);
            view.OnClickGiveUpCancel();
            Assert.False(TimeManager.Instance.IsPause);
            Assert.False(giveUpWindow.activeSelf);

            view.OnClickGiveUp();
            // Confirming unpauses and goes home straight away: no result window, no agility
            // change, no history and no completed count.
            view.OnClickGiveUpConfirm();
            Assert.False(TimeManager.Instance.IsPause);
            Until(() => homes.Count == 1, 10);
            Assert.Equal("Top:Move,Status:Add,Menu:Add", homes[0]);
            Frames(10);
            Assert.Null(resultWindow);
            Assert.Equal(50, user.Agility);
            Assert.False(File.Exists(Path.Combine(SaveFolder, "SquatHistory")));
            Assert.Equal(0, countCompletes);
            AssertNoErrors();
        }
    }
}
