/*
 * Tests the TrainingSelect scene built by BootTrainingSelect. The scene has a figure parent that
 * receives the instantiated Horkeukamui prefab, a decide button and three exercise buttons paired
 * by name. A pivot setter moves a center cube, stage and camera, and a configurator's three
 * steppers and detection toggles hold the chosen exercise's set, rep, interval and detection
 * method. A growth setter shows stat previews. Choosing an exercise through its button drives the
 * figure, the camera setup, the configurator and the growth preview, and changes are saved per
 * exercise as setting models. Other tests check ValueChanger limits and the growth table on their
 * own.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Pelraro.Messaging;
using Pelraro.Messaging.Request;
using Pelraro.SolidModel;
using Pelraro.UI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Whispered.Model;
using Whispered.Model.Master.Training;
using Whispered.View;
using Whispered.View.Training;
using Whispered.ViewModel;
using Whispered.ViewModel.Training;
using Xunit;

namespace Whispered.Tests
{
    /// <summary>The TrainingSelect scene (exercise choice, settings, growth preview).</summary>
    public class TrainingSelectTests : GameTest
    {
        TrainingSelectView view;
        Button decide, squatButton, pushUpButton, sideBridgeButton;
        GameObject figureParent, other, cube, stage, guide;
        Camera figureCamera;
        ValueChanger setValue, repValue, intervalValue;
        ToggleButtonValueGetter detection;
        Toggle[] toggles;
        /// <summary>
        /// The growth texts, in child creation order: attack, defence, HP, agility.
        /// </summary>
        TextMeshProUGUI atk, def, hp, agi;

        /// <summary>
        /// Left and Right become the object's first and second children, which the ValueChanger
        /// test reads by index. Range and start value are set as fields, so callers build this on
        /// an inactive parent or scene.
        /// </summary>
        ValueChanger Stepper(GameObject parent, string name, int min, int max, int initial)
        {
            var go = Child(parent, name, typeof(TextMeshProUGUI));
            var changer = go.AddComponent<ValueChanger>();
            Set(changer, "LeftButton", Child(go, "Left", typeof(Button)).GetComponent<Button>());
            Set(changer, "RightButton", Child(go, "Right", typeof(Button)).GetComponent<Button>());
            Set(changer, "minValue", min);
            Set(changer, "maxValue", max);
            Set(changer, "initialValue", initial);
            return changer;
        }

        void BootTrainingSelect()
        {
            Directory.CreateDirectory(SaveFolder);
            // The select model is read from the save folder, so the master copy goes there first.
            File.Copy(Path.Combine(Host.ContentFolder, "TrainingSelectModel"), Path.Combine(SaveFolder, "TrainingSelectModel"));
            // The figure prefab carries an Animator and a MotionChanger; a second such object,
            // other, stays outside the figure parent to show that motion triggers reach only the
            // figure.
            Host.RegisterPrefab("Horkeukamui", () => Make("Horkeukamui", typeof(Animator), typeof(MotionChanger)));
            Host.RegisterScene("TrainingSelect", () =>
            {
                figureParent = Make("Figure");
                other = Make("Other", typeof(Animator), typeof(MotionChanger));
                decide = Make("Decide", typeof(Button)).GetComponent<Button>();
                view = Make("View").AddComponent<TrainingSelectView>();
                Set(view, "_ViewModelClassName", ClassCatalog.VIEWMODEL.TrainingSelectViewModel);
                Set(view, "_TrainingViewModelClass", ClassCatalog.VIEWMODEL.TrainingViewModel);
                Set(view, "_Figure", figureParent);
                Set(view, "_DecideButtton", decide);

                var buttons = Make("MotionButtons");
                squatButton = Child(buttons, "Squat", typeof(Button)).GetComponent<Button>();
                pushUpButton = Child(buttons, "PushUp", typeof(Button)).GetComponent<Button>();
                sideBridgeButton = Child(buttons, "SideElbowBridge", typeof(Button)).GetComponent<Button>();
                var list = buttons.AddComponent<MotionChangeButtonList>();
                Set(list, "ViewModelClassName", ClassCatalog.VIEWMODEL.TrainingSelectViewModel);
                Set(list, "m_Pair", Pairs(("Squat", squatButton), ("PushUp", pushUpButton), ("SideElbowBridge", sideBridgeButton)));

                cube = Make("CenterCube");
                stage = Make("FigureStage");
                figureCamera = Make("FigureCamera", typeof(Camera)).GetComponent<Camera>();
                var pivot = Make("PivotSetter").AddComponent<ModelPivotSetter>();
                Set(pivot, "CenterCube", cube);
                Set(pivot, "FigureCamera", figureCamera);
                Set(pivot, "FigureStage", stage);

                var config = Make("Config");
                setValue = Stepper(config, "Set", 1, 5, 3);
                repValue = Stepper(config, "Rep", 1, 40, 20);
                intervalValue = Stepper(config, "Interval", 10, 60, 30);
                var group = Child(config, "Detection");
                detection = group.AddComponent<ToggleButtonValueGetter>();
                // Three detection toggles in one group, for methods 0, 1 and 2 by index; the first
                // starts on.
                toggles = new[] { "タッチ", "傾き", "カウント" }.Select(label =>
                {
                    var toggle = Child(group, label, typeof(Toggle)).GetComponent<Toggle>();
                    Child(toggle.gameObject, "Label", typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>().text = label;
                    toggle.group = group.GetComponent<ToggleGroup>();
                    return toggle;
                }).ToArray();
                toggles[0].isOn = true;
                Set(detection, "toggles", toggles);
                guide = Make("Guide");
                var configurator = config.AddComponent<TrainingConfigurator>();
                Set(configurator, "ViewModelClassName", ClassCatalog.VIEWMODEL.TrainingSelectViewModel);
                Set(configurator, "SetValue", setValue);
                Set(configurator, "RepValue", repValue);
                Set(configurator, "IntervalValue", intervalValue);
                Set(configurator, "DetectionMethod", detection);
                Set(configurator, "GuideObject", guide);

                var growthSetter = Make("Growth").AddComponent<TrainingGrowthSetter>();
                foreach (var (field, text) in new[] { ("AttackText", "Attack"), ("DefenceText", "Defence"), ("HPText", "HP"), ("AgilityText", "Agility") })
                    Set(growthSetter, field, Child(growthSetter.gameObject, text, typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>());
                // Texts come back in child order, which matches the order the four fields were
                // created above.
                var texts = growthSetter.GetComponentsInChildren<TextMeshProUGUI>();
                (atk, def, hp, agi) = (texts[0], texts[1], texts[2], texts[3]);
            });
            Host.Boot("TrainingSelect");
            // The scene is ready once the prefab has been instantiated under the figure parent.
            Assert.True(Host.StepUntil(() => figureParent.transform.childCount == 1, 30));
            Frames(3);
            AssertNoErrors();
        }

        /// <summary>The training view model the decide button hands the motion to.</summary>
        ITrainingViewModel TrainingViewModel()
        {
            // Asks the messenger for the training view model registered in the catalog, with this
            // test as requester, to read what decide handed over.
            var request = new InstanceRequest(ClassCatalog.VIEWMODEL_CATALOG[ClassCatalog.VIEWMODEL.TrainingViewModel], this);
            return (ITrainingViewModel)Messenger.InstanceRequest(request).Result.GetRequestObject(this);
        }

        [Fact]
        public void ChoosingAnExerciseMovesTheMatchingFigureAndDecideGoesToTraining()
        {
            Host.RegisterScene("Training", () => { });
            BootTrainingSelect();
            var figure = figureParent.transform.GetChild(0).GetComponent<Animator>();
            Assert.Equal("Horkeukamui", figure.name);
            // The figure is placed at (0, -150, 0) and scaled by 100 before any exercise is
            // chosen; decide stays off until one is.
            Assert.Equal((new Vector3(0, -150, 0), new Vector3(100, 100, 100)), (figure.transform.position, figure.transform.localScale));
            Assert.False(decide.interactable);

            squatButton.onClick.Invoke();
            Frames(1);
            // Only the figure got the Squat trigger; the other animator got none.
            Assert.Equal(new[] { "Squat" }, figure.Triggers);
            Assert.Empty(other.GetComponent<Animator>().Triggers);
            Assert.True(decide.interactable);
            // The camera is off while the pivot moves the cube to (0, 120, -600) and the camera to
            // (0, 0, -1000), and is still off 9 frames later; it comes back within the next 10
            // steps.
            Assert.False(figureCamera.gameObject.activeSelf);
            Assert.Equal(new Vector3(0, 120, -600), cube.transform.position);
            Assert.Equal(new Vector3(0, 0, -1000), figureCamera.transform.position);
            Frames(9);
            Assert.False(figureCamera.gameObject.activeSelf);
            Assert.True(Host.StepUntil(() => figureCamera.gameObject.activeSelf, 10));
            // The same exercise again moves the figure again.
            squatButton.onClick.Invoke();
            Frames(1);
            // Each click adds a trigger, even for the exercise already chosen.
            Assert.Equal(new[] { "Squat", "Squat" }, figure.Triggers);

            view.OnClickDecide();
            Assert.Equal("Squat", TrainingViewModel().TrainingMotion);
            Assert.True(Host.StepUntil(() => ActiveScene == "Training", 10));
            AssertNoErrors();
        }

        /// <summary>The exercise's setting as a save folder without its file gives it.</summary>
        static void NeverSet(string training)
        {
            // The pooled setting keeps its identity, so anything holding it sees the reset; its
            // four values are copied from a fresh instance of the same type made with its
            // parameterless constructor.
            var pooled = ModelManager.Instance.GetTrainingSetting(training);
            var fresh = (ITrainingSetting)Activator.CreateInstance(pooled.GetType());
            (pooled.Set, pooled.Rep, pooled.Interval, pooled.DetectionMethod) = (fresh.Set, fresh.Rep, fresh.Interval, fresh.DetectionMethod);
        }

        [Fact]
        public void OnlyTheSideElbowBridgeShiftsTheStage()
        {
            NeverSet("SideElbowBridge");
            BootTrainingSelect();
            sideBridgeButton.onClick.Invoke();
            Frames(1);
            // SideElbowBridge moves the cube to (0, 200, -590) and the stage to (-100, 0, 0);
            // PushUp then puts the stage back at zero, with the cube at (0, 200, -750).
            Assert.Equal((new Vector3(0, 200, -590), new Vector3(-100, 0, 0)), (cube.transform.position, stage.transform.position));

            pushUpButton.onClick.Invoke();
            Frames(1);
            Assert.Equal((new Vector3(0, 200, -750), Vector3.zero), (cube.transform.position, stage.transform.position));
            AssertNoErrors();
        }

        [Fact]
        public void SwitchingExercisesLoadsEachSavedSettingAndSavesChanges()
        {
            // The squat and push-up settings get different values, so a mix-up between them would
            // show.
            var squat = ModelManager.Instance.GetTrainingSetting("Squat");
            (squat.Set, squat.Rep, squat.Interval, squat.DetectionMethod) = (4, 25, 40, 1);
            var pushUp = ModelManager.Instance.GetTrainingSetting("PushUp");
            (pushUp.Set, pushUp.Rep, pushUp.Interval, pushUp.DetectionMethod) = (2, 10, 20, 2);
            BootTrainingSelect();
            // The guide is visible until an exercise is chosen.
            Assert.True(guide.activeSelf);

            squatButton.onClick.Invoke();
            Frames(2);
            Assert.False(guide.activeSelf);
            Assert.Equal((4, 25, 40), (setValue.Value, repValue.Value, intervalValue.Value));
            Assert.Equal(new[] { false, true, false }, toggles.Select(t => t.isOn));
            // Method 1 turns on the second toggle, and SelectValue returns that toggle's label.
            Assert.Equal("傾き", detection.SelectValue);

            pushUpButton.onClick.Invoke();
            Frames(2);
            Assert.Equal((2, 10, 20), (setValue.Value, repValue.Value, intervalValue.Value));
            // PushUp offers methods 0 and 2 only: the middle toggle is hidden and toggle 2, its
            // saved method, is on.
            Assert.Equal(new[] { true, false, true }, toggles.Select(t => t.gameObject.activeSelf));
            Assert.True(toggles[2].isOn);

            repValue.OnClickIncrease();
            toggles[0].isOn = true;
            Frames(2);
            // New setting instances read what was saved: rep 10 raised to 11 and the first toggle
            // making method 0, while the squat values stay as set.
            var saved = new PushUpSetting();
            Assert.Equal((2, 11, 20, 0), (saved.Set, saved.Rep, saved.Interval, saved.DetectionMethod));
            var squatSaved = new SquatSetting();
            Assert.Equal((4, 25, 40, 1), (squatSaved.Set, squatSaved.Rep, squatSaved.Interval, squatSaved.DetectionMethod));
            AssertNoErrors();
        }

        [Fact]
        public void AnExerciseNeverSetSelectsOneOfItsOwnDetectionMethods()
        {
            NeverSet("SideElbowBridge");
            BootTrainingSelect();
            sideBridgeButton.onClick.Invoke();
            Frames(2);
            // SideElbowBridge offers only method 2; with its one toggle visible, that toggle is
            // selected and 2 is written back to the setting.
            Assert.Equal(new[] { false, false, true }, toggles.Select(t => t.gameObject.activeSelf));
            Assert.Equal((true, "カウント"), (toggles[2].isOn, detection.SelectValue));
            Assert.Equal(2, ModelManager.Instance.GetTrainingSetting("SideElbowBridge").DetectionMethod);
            // With every toggle hidden, no method is selected.
            detection.SetToggleActiveStatus(new int[0]);
            Frames(2);
            // SelectValue is the empty string when no toggle is active.
            Assert.Equal("", detection.SelectValue);
            AssertNoErrors();
        }

        [Fact]
        public void ValueChangerStopsAtItsLimitsAndHidesThatButton()
        {
            Host.Boot(null);
            var go = new GameObject("Stepper");
            // The object stays inactive while the changer is built, so its range and start value
            // are set before it starts.
            go.SetActive(false);
            var changer = Stepper(go, "Rep", 1, 3, 2);
            go.SetActive(true);
            Frames(1);
            var (left, right) = (changer.transform.GetChild(0).gameObject, changer.transform.GetChild(1).gameObject);
            var text = changer.GetComponent<TextMeshProUGUI>();

            // From 2, the first decrease reaches the minimum 1 and the second does nothing; the
            // left button hides at the limit.
            changer.OnClickDecrease();
            changer.OnClickDecrease();
            Frames(1);
            Assert.Equal(("1", false, true), (text.text, left.activeSelf, right.activeSelf));

            // From 1, three increases stop at the maximum 3 and the right button hides.
            for (int i = 0; i < 3; i++) changer.OnClickIncrease();
            Frames(1);
            Assert.Equal(("3", true, false), (text.text, left.activeSelf, right.activeSelf));
            AssertNoErrors();
        }

        [Fact]
        public void EachExerciseGivesItsDocumentedGrowth()
        {
            Host.Boot(null);
            var growth = TrainingCharacterGrowth.Instance;
            var expected = new Dictionary<string, (int atk, int hp, int def, int agi)>
            {
                { "PushUp", (12, 6, 0, 0) }, { "Squat", (0, 6, 0, 12) }, { "Rang", (0, 12, 0, 6) },
                { "BackExtension", (0, 6, 12, 0) }, { "FrontBridge", (0, 6, 6, 0) }, { "SitUp", (0, 6, 12, 0) },
                { "ReversePlanck", (0, 12, 0, 0) }, { "SideElbowBridge", (0, 6, 6, 0) },
            };
            foreach (var pair in expected)
            {
                (growth.TrainingName, growth.Set, growth.Rep) = (pair.Key, 3, 20);
                // One frame lets the growth values follow the new exercise at 3 sets of 20 reps.
                Frames(1);
                // The key sits in both tuples, so a failing case names its exercise.
                Assert.Equal((pair.Key, pair.Value), (pair.Key, (growth.AtkGrowth, growth.HPGrowth, growth.DefenceGrowth, growth.AgilityGrowth)));
            }
            AssertNoErrors();
        }

        [Fact]
        public void GrowthPreviewShowsTotalAndGainCappedAndRed()
        {
            // HP sits 4 below the 99999 cap and defence at 9999, to test how totals and gains are
            // capped and shown.
            var user = ModelManager.Instance.UserData;
            (user.Attack, user.HP, user.Defence, user.Agility) = (100, 99995, 9999, 50);
            var squat = ModelManager.Instance.GetTrainingSetting("Squat");
            (squat.Set, squat.Rep) = (3, 20);
            BootTrainingSelect();

            squatButton.onClick.Invoke();
            Frames(3);
            var nl = Environment.NewLine;
            // Agility 50 plus 12 shows 62 with the gain in red. HP 99995 plus 6 would pass 99999,
            // so the total is capped and the gain shown is +4. Stats with no gain show only their
            // total, in white.
            Assert.Equal(("62" + nl + "(+12)", Color.red), (agi.text, agi.color));
            Assert.Equal(("99999" + nl + "(+4)", Color.red), (hp.text, hp.color));
            Assert.Equal(("100", Color.white), (atk.text, atk.color));
            Assert.Equal(("9999", Color.white), (def.text, def.color));

            // One more set, 4 of 20 reps, raises the agility gain from 12 to 16, giving 66.
            setValue.OnClickIncrease();
            Frames(3);
            Assert.Equal("66" + nl + "(+16)", agi.text);
            AssertNoErrors();
        }
    }
}
