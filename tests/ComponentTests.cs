/*
 * Checks the vibration calls and the small UI, effect and camera components one at a time on the
 * test host, each test building its own objects. Most tests create a GameObject, set the
 * component's private fields by name with Set, often while the object is inactive so the values
 * are in place when the component starts, then step frames and compare what the component wrote to
 * its Image, text, slider, rect or transform. BlinkCycle serves both fade tests, and AssertNear is
 * shared by the position checks.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Pelraro.Animation;
using Pelraro.Camera;
using Pelraro.Messaging;
using Pelraro.Messaging.Request;
using Pelraro.SolidModel;
using Pelraro.Text;
using Pelraro.UI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Whispered.Tests
{
    /// <summary>Vibration, and the UI and effect components.</summary>
    public class ComponentTests : GameTest
    {
        /// <summary>
        /// Reads back the last number the native vibration bridge was given; "__Internal" resolves
        /// the symbol inside the running process rather than from a separate library.
        /// </summary>
        [DllImport("__Internal")]
        static extern int VibrationPluginBridgeLastNumber();

        /// <summary>An inactive object: components are added and set as the scene holds them, then it is activated.</summary>
        static GameObject Inactive(string name)
        {
            var go = Make(name);
            // In Unity an inactive object's new components run Awake and OnEnable only on
            // activation, so fields set meanwhile are seen from the start.
            go.SetActive(false);
            return go;
        }

        static void AssertNear(Vector3 expected, Vector3 actual)
        {
            // Vectors match when their difference is shorter than 0.001; the message shows both.
            Assert.True((expected - actual).magnitude < 1e-3f, "expected " + expected + ", was " + actual);
        }

        /// <summary>The alpha after each of the frames, stepped 1/8 s at a time.</summary>
        static float[] Alphas(System.Func<float> alpha, int frames)
        {
            var alphas = new float[frames];
            for (int i = 0; i < frames; i++)
            {
                // The step comes before the read, so entry 0 is the alpha after the first 1/8 s,
                // not at the start.
                Host.Step(0.125f);
                alphas[i] = alpha();
            }
            return alphas;
        }

        // View 0.25 s, fade out 0.5 s, fade in 0.5 s, stepped by 1/8 s: a phase ends on the first frame past its length.
        static readonly float[] BlinkCycle = { 1f, 1f, 1f, 0.84375f, 0.5f, 0.15625f, 0f, 0f, 0.15625f, 0.5f, 0.84375f, 1f, 1f, 1f };

        [Fact]
        public void VibrationDefaultVibratesTheAndroidVibratorForItsMilliseconds()
        {
            Vibrator.VibrationDefault(1003, 50);
            // 50 reaches vibrate as a Java long, 50L, on the activity's vibrator service;
            // AndroidJavaObject.Calls is the record of Java calls that the test reads.
            var call = AndroidJavaObject.Calls.Last();
            Assert.Equal("com.unity3d.player.UnityPlayer.currentActivity.getSystemService(vibrator)", call.Target);
            Assert.Equal("vibrate", call.Method);
            Assert.Equal(new object[] { 50L }, call.Args);
            Assert.Contains(AndroidJavaObject.Calls, c => c.Target == "com.unity3d.player.UnityPlayer.currentActivity" && c.Method == "getSystemService");
            AssertNoErrors();
        }

        [Fact]
        public void VibrationForIOSPassesItsNumberToTheNativeBridge()
        {
            Vibrator.VibrationForiOS(1519);
            // The iOS path hands 1519 straight to the native bridge.
            Assert.Equal(1519, VibrationPluginBridgeLastNumber());
            AssertNoErrors();
        }

        [Fact]
        public void ImageBlinkerViewsFadesOutAndInOnUnscaledTimeKeepingItsColour()
        {
            var go = Inactive("Blink");
            var image = go.AddComponent<Image>();
            image.color = new Color(1f, 0.5f, 0.25f, 0.3f);
            var blinker = go.AddComponent<ImageBlinker>();
            Set(Set(Set(blinker, "ViewSec", 0.25f), "FadeOutSec", 0.5f), "FadeInSec", 0.5f);
            go.SetActive(true);

            // Unscaled time: the pause does not stop it.
            Time.timeScale = 0f;
            var colours = new List<Color>();
            var alphas = Alphas(() => { colours.Add(image.color); return image.color.a; }, BlinkCycle.Length);
            // At 0.125 s and 0.25 s the 0.25 s view still runs, and 0.375 s ends it, all at 1. The
            // fade-out then gives 1 − (3x² − 2x³) at x = 0.25, 0.5, 0.75 and 1 (0.84375, 0.5,
            // 0.15625, 0), the next frame ends it at 0, and the fade-in mirrors this back to 1.
            Assert.Equal(BlinkCycle, alphas);
            // Only alpha changes; red, green and blue stay as set.
            Assert.All(colours, c => Assert.Equal((1f, 0.5f, 0.25f), (c.r, c.g, c.b)));
            AssertNoErrors();
        }

        [Fact]
        public void TextMeshProFaderOnScaledTimeHoldsWhilePausedAndRestartsVisibleWhenEnabled()
        {
            var go = Inactive("Fade");
            var fader = go.AddComponent<TextMeshProFader>();
            var text = go.GetComponent<TextMeshProUGUI>();
            // ScaledTime is true here, unlike the blinker, so Time.timeScale 0 freezes it.
            Set(Set(Set(Set(fader, "ViewSec", 0.25f), "FadeOutSec", 0.5f), "FadeInSec", 0.5f), "ScaledTime", true);
            go.SetActive(true);

            Assert.Equal(BlinkCycle.Take(5), Alphas(() => text.alpha, 5));
            Time.timeScale = 0f;
            // With timeScale 0 the alpha holds at the fifth value, 0.5, for three frames, then
            // picks up where it stopped.
            Assert.Equal(new[] { 0.5f, 0.5f, 0.5f }, Alphas(() => text.alpha, 3));
            Time.timeScale = 1f;
            Assert.Equal(BlinkCycle.Skip(5), Alphas(() => text.alpha, BlinkCycle.Length - 5));

            // Midway through the next fade-out, a disable and enable starts again from fully visible.
            Assert.Equal(0.5f, Alphas(() => text.alpha, 4).Last());
            go.SetActive(false);
            go.SetActive(true);
            // The 14 frames above end one frame into the next view, so the four after them read 1,
            // 1, 0.84375, 0.5; after the re-enable the cycle starts over at 1, 1, 1, 0.84375.
            Assert.Equal(BlinkCycle.Take(4), Alphas(() => text.alpha, 4));
            AssertNoErrors();
        }

        [Fact]
        public void AutoRotaterTurnsAroundZAtItsSpeed()
        {
            var rotater = Make("Spinner").AddComponent<AutoRotater>();
            rotater.speed = 90f;
            // 15 frames at 90 degrees a second come to 45 degrees, which fits a 1/30 s frame, as
            // the camera test's 30 frames for one second do.
            Frames(15);
            AssertNear(new Vector3(0f, 0f, 45f), rotater.transform.localEulerAngles);
            AssertNoErrors();
        }

        [Fact]
        public void ImageAutoScalerSizesToTheSpritePixelsOnceItHasASprite()
        {
            var go = Make("Icon", typeof(ImageAutoScaler));
            var rect = (RectTransform)go.transform;
            rect.sizeDelta = new Vector2(50f, 50f);
            // Without a sprite the size stays as set.
            Frames(2);
            Assert.Equal(new Vector2(50f, 50f), rect.sizeDelta);

            // A 200 × 100 sprite at 100 pixels per unit sizes the rect to its pixel size, 200 ×
            // 100, one frame later.
            go.GetComponent<Image>().sprite = Sprite.Create(new Texture2D(200, 100), new Rect(0f, 0f, 200f, 100f), Vector2.zero, 100f);
            Frames(1);
            Assert.Equal(new Vector2(200f, 100f), rect.sizeDelta);
            AssertNoErrors();
        }

        [Fact]
        public void WindowOpenerInstantiatesAWindowPerClickAndDestroyEventDestroysIt()
        {
            const string address = "Prefab/HelpWindow";
            // Each opened window carries DestroyEvent, which is how windows() finds them.
            Host.RegisterPrefab(address, () => Make("HelpWindow", typeof(DestroyEvent)));
            var opener = Set(Make("HelpButton").AddComponent<WindowOpener>(), "WindowName", address);
            var unnamed = Make("NoWindowButton").AddComponent<WindowOpener>();
            System.Func<GameObject[]> windows = () => Object.FindObjectsOfType<DestroyEvent>().Select(d => d.gameObject).ToArray();

            opener.OnClickButton();
            opener.OnClickButton();
            // An opener with no WindowName opens nothing, so there are two windows, not three.
            unnamed.OnClickButton();
            Assert.True(Host.StepUntil(() => windows().Length == 2, 10));
            Frames(3);
            // Each window is named after the address it was loaded from.
            Assert.Equal(new[] { address, address }, windows().Select(w => w.name));

            var window = windows()[0];
            window.GetComponent<DestroyEvent>().Destroy();
            // Destroy takes effect at the end of the frame: the object still tests true now and
            // compares equal to null one frame later.
            Assert.True(window);
            Frames(1);
            Assert.True(window == null);
            Assert.Single(windows());
            AssertNoErrors();
        }

        [Fact]
        public void ToggleButtonFontColorChangerFollowsItsToggle()
        {
            var toggle = Make("Toggle").AddComponent<Toggle>();
            // The toggle is on before the label starts, so the first frame must show OnTextColor.
            toggle.isOn = true;
            var label = Inactive("Label");
            var changer = label.AddComponent<ToggleButtonFontColorChanger>();
            Set(Set(Set(changer, "toggleButton", toggle), "OnTextColor", Color.red), "OffTextColor", Color.black);
            label.SetActive(true);
            var text = label.GetComponent<TextMeshProUGUI>();

            Frames(1);
            Assert.Equal(Color.red, text.color);
            // The colour follows within the isOn setter itself, with no frame stepped.
            toggle.isOn = false;
            Assert.Equal(Color.black, text.color);
            toggle.isOn = true;
            Assert.Equal(Color.red, text.color);
            AssertNoErrors();
        }

        [Fact]
        public void SliderValueGetterShowsTheSliderValueAtStartAndOnChange()
        {
            var go = Make("Volume", typeof(Slider), typeof(SliderValueGetter));
            var slider = go.GetComponent<Slider>();
            // maxValue is raised first: with the slider's default range of 0 to 1, setting 30
            // first would clamp it to 1.
            slider.maxValue = 100f;
            slider.value = 30f;
            // As the scene wires it: the slider's change event calls the getter.
            slider.onValueChanged.AddListener(go.GetComponent<SliderValueGetter>().OnValueChanged);
            var text = go.GetComponent<TextMeshProUGUI>();

            Frames(1);
            // The text shows the value once at start and again through the listener on each
            // change.
            Assert.Equal("30", text.text);
            slider.value = 75f;
            Assert.Equal("75", text.text);
            AssertNoErrors();
        }

        [Fact]
        public void PositionSetterMovesEachFigureToTheRequestedWorldPosition()
        {
            var figure = Make("Figure", typeof(PositionSetter));
            var stage = Make("Stage");
            stage.transform.position = new Vector3(10f, 0f, 0f);
            var child = Child(stage, "ChildFigure", typeof(PositionSetter));
            // One frame first, so each PositionSetter has started before the request is published.
            Frames(1);

            // The request moves every PositionSetter during Publish, in world space: the child
            // under the stage at x 10 gets local x 1 − 10 = −9.
            Messenger.Publish(new FigurePositionChangeRequest(new Vector3(1f, 2f, 3f)));
            AssertNear(new Vector3(1f, 2f, 3f), figure.transform.position);
            AssertNear(new Vector3(1f, 2f, 3f), child.transform.position);
            AssertNear(new Vector3(-9f, 2f, 3f), child.transform.localPosition);
            AssertNoErrors();
        }

        [Fact]
        public void AnimatorAttacherSetsTheLoadedController()
        {
            var controller = new RuntimeAnimatorController();
            Host.RegisterAsset("Animation/FigureController", controller);
            var go = Inactive("Figure");
            var animator = go.AddComponent<Animator>();
            Set(go.AddComponent<AnimatorAttacher>(), "animationControllerName", "Animation/FigureController");
            go.SetActive(true);

            // The controller arrives within 10 frames and is the very instance registered.
            Assert.True(Host.StepUntil(() => animator.runtimeAnimatorController != null, 10));
            Assert.Same(controller, animator.runtimeAnimatorController);
            AssertNoErrors();
        }

        [Fact]
        public void GameCameraLetterboxesAWideAndATallScreen()
        {
            try
            {
                // Height over width is 2048 / 1536 = 1.333, below the 1.775 the camera keeps.
                Screen.SetResolution(1536, 2048, true);
                var wide = Make("WideCamera", typeof(UnityEngine.Camera), typeof(GameCamera)).GetComponent<UnityEngine.Camera>();
                Frames(1);
                // Bars left and right: 1.333 / 1.775 of the width, centred.
                AssertNear(new Vector3(0.12441f, 0f), new Vector3(wide.rect.x, wide.rect.y));
                // Width 1.333 / 1.775 = 0.75117, leaving (1 − 0.75117) / 2 = 0.12441 on each side.
                AssertNear(new Vector3(0.75117f, 1f), new Vector3(wide.rect.width, wide.rect.height));

                // Height over width is 2340 / 1080 = 2.167, above 1.775.
                Screen.SetResolution(1080, 2340, true);
                var tall = Make("TallCamera", typeof(UnityEngine.Camera), typeof(GameCamera)).GetComponent<UnityEngine.Camera>();
                Frames(1);
                // Bars top and bottom: 1.775 / 2.167 of the height, centred.
                AssertNear(new Vector3(0f, 0.090385f), new Vector3(tall.rect.x, tall.rect.y));
                // Height 1.775 / 2.167 = 0.81923, leaving (1 − 0.81923) / 2 = 0.090385 above and
                // below.
                AssertNear(new Vector3(1f, 0.81923f), new Vector3(tall.rect.width, tall.rect.height));
            }
            finally
            {
                // Set back to 640 × 1136, whose height over width, 1136 / 640, is exactly 1.775.
                Screen.SetResolution(640, 1136, true);
            }
            AssertNoErrors();
        }

        [Fact]
        public void CameraRotateCirclesItsTargetAutomaticallyAndByMouseDrag()
        {
            var target = Make("Figure");
            target.transform.position = new Vector3(0f, 1f, 0f);
            var go = Inactive("MainCamera");
            go.transform.position = new Vector3(0f, 1f, -10f);
            // Target, speed and auto-rotation are set while the camera is inactive, so it starts
            // with them.
            var rotate = Set(Set(Set(go.AddComponent<CameraRotate>(), "m_target", target.transform), "m_rotateSpeed", 90f), "_AutoRotate", true);
            go.SetActive(true);

            // 90 degrees a second, for one second.
            Frames(30);
            // A quarter turn from (0, 1, −10) about the target at (0, 1, 0) lands at (−10, 1, 0),
            // with the camera facing +x toward the target.
            AssertNear(new Vector3(-10f, 1f, 0f), go.transform.position);
            AssertNear(Vector3.right, go.transform.rotation * Vector3.forward);

            // A drag: the frame after the press only takes the mouse position, then 10 degrees a second per pixel.
            rotate.AutoRotate = false;
            Input.mousePosition = new Vector3(500f, 300f);
            rotate.OnMouseDown();
            // On the first frame after the press the position stays; only the mouse position is
            // taken.
            Frames(1);
            AssertNear(new Vector3(-10f, 1f, 0f), go.transform.position);
            Input.mousePosition = new Vector3(770f, 300f);
            // 270 pixels in one 1/30 s frame at 10 degrees a second per pixel gives 270 × 10 / 30
            // = 90 degrees, from (−10, 1, 0) to (0, 1, 10), facing −z.
            Frames(1);
            AssertNear(new Vector3(0f, 1f, 10f), go.transform.position);
            AssertNear(-Vector3.forward, go.transform.rotation * Vector3.forward);

            rotate.OnMouseUp();
            Input.mousePosition = new Vector3(900f, 300f);
            // After the release, mouse movement no longer turns the camera.
            Frames(1);
            AssertNear(new Vector3(0f, 1f, 10f), go.transform.position);
            AssertNoErrors();
        }
    }
}
