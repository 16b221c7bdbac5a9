using System;
using System.IO;
using System.Linq;
using Pelraro;
using Pelraro.Messaging;
using Pelraro.Messaging.Request;
using SimpleJSON;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Whispered.Model.User.Training;
using Whispered.View;
using Whispered.View.Training;
using Whispered.ViewModel.Training;
using Xunit;

namespace Whispered.Tests
{
    /// <summary>TrainingHistory and the HistoryWindow and HistoryLine prefabs.</summary>
    public class HistoryTests : GameTest
    {
        GameObject window;

        /// <summary>The two prefabs, as they hold their components; the window opens from the TrainingSelect scene.</summary>
        void RegisterHistoryPrefabs()
        {
            Host.RegisterPrefab("HistoryWindow", () =>
            {
                var root = Make("HistoryWindow", typeof(HistoryWindow));
                Set(Child(root, "Lines").AddComponent<HistoryManager>(), "_ViewModelClassName", ClassCatalog.VIEWMODEL.TrainingSelectViewModel);
                return window = root;
            });
            Host.RegisterPrefab("HistoryLine", () =>
            {
                var line = Make("HistoryLine", typeof(HistoryLineSetter));
                var setter = line.GetComponent<HistoryLineSetter>();
                Set(setter, "_ViewModelClassName", ClassCatalog.VIEWMODEL.TrainingSelectViewModel);
                Set(setter, "Background", Child(line, "Background", typeof(Image)).GetComponent<Image>());
                foreach (var field in new[] { "Data", "Set", "Empty" })
                    Set(setter, field, Child(line, field, typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>());
                line.transform.GetChild(3).gameObject.SetActive(false);
                return line;
            });
        }

        /// <summary>Boots with the exercise chosen, and returns that exercise's history, as the history window will find them.</summary>
        TrainingHistory ChooseExercise(string motion)
        {
            Directory.CreateDirectory(SaveFolder);
            File.Copy(Path.Combine(Host.ContentFolder, "TrainingSelectModel"), Path.Combine(SaveFolder, "TrainingSelectModel"));
            RegisterHistoryPrefabs();
            Host.Boot(null);
            var viewModel = Messenger.InstanceRequest(new InstanceRequest(ClassCatalog.VIEWMODEL_CATALOG[ClassCatalog.VIEWMODEL.TrainingSelectViewModel], this)).Result;
            ((ITrainingSelectViewModel)viewModel.GetRequestObject(this)).SetMotion(motion);
            var response = Messenger.InstanceRequest(new InstanceRequest(ClassCatalog.MODEL_CATALOG[ClassCatalog.MODEL.TrainingHistory], this, motion)).Result;
            var history = (TrainingHistory)response.GetRequestObject(this);
            history.Datas.Clear();
            return history;
        }

        /// <summary>The history button of the TrainingSelect scene.</summary>
        void OpenHistoryWindow(int lines)
        {
            var button = Make("HistoryButton");
            button.SetActive(false);
            button.AddComponent<TrainingConfigurator>().OnClickHistory();
            Assert.True(Host.StepUntil(() => window != null && window.transform.GetChild(0).childCount == lines, 10));
            Frames(3);
        }

        static Transform Find(Transform line, string name) { return line.Cast<Transform>().First(t => t.name == name); }
        static string Text(Transform line, string name) { return Find(line, name).GetComponent<TextMeshProUGUI>().text; }
        static bool Shown(Transform line, string name) { return Find(line, name).gameObject.activeSelf; }

        [Fact]
        public void HistoryKeepsTheTenNewestFirstAndReadsThemBack()
        {
            Host.Boot(null);
            var history = new TrainingHistory("PushUp");
            Assert.Empty(history.Datas);
            for (int rep = 1; rep <= 11; rep++) history.AddTrainingData(3, rep);

            Assert.Equal(Enumerable.Range(2, 10).Reverse(), history.Datas.Select(d => d.Rep));
            Assert.True(File.Exists(Path.Combine(SaveFolder, "PushUpHistory")));
            var read = new TrainingHistory("PushUp");
            Assert.Equal(history.Datas.Select(d => (d.Date, d.Set, d.Rep)), read.Datas.Select(d => (d.Date, d.Set, d.Rep)));
            Assert.Empty(new TrainingHistory("Squat").Datas);
            AssertNoErrors();
        }

        [Fact]
        public void HistoryWindowShowsOneLinePerEntryAndCloses()
        {
            var history = ChooseExercise("Squat");
            foreach (var (day, set, rep) in new[] { (5, 3, 10), (4, 2, 20) })
            {
                var date = TimeConverter.ToUnixTime(new DateTime(2021, 3, day, 12, 0, 0));
                history.Datas.Add(new TrainingHistory.TrainingData(JSON.Parse($"{{\"Date\":\"{date}\",\"Set\":\"{set}\",\"Rep\":\"{rep}\"}}")));
            }
            OpenHistoryWindow(2);

            var lines = window.transform.GetChild(0);
            var (first, second) = (lines.GetChild(0), lines.GetChild(1));
            Assert.Equal(("03/05 (Fri.)", "10 x 3 set"), (Text(first, "Data"), Text(first, "Set")));
            Assert.Equal(("03/04 (Thu.)", "20 x 2 set"), (Text(second, "Data"), Text(second, "Set")));
            Assert.False(Shown(first, "Empty"));
            Assert.Equal("ui_green", Find(first, "Background").GetComponent<Image>().sprite.name);
            Assert.Equal("ui_button_white_r", Find(second, "Background").GetComponent<Image>().sprite.name);

            window.GetComponent<HistoryWindow>().OnClickClose();
            Frames(1);
            Assert.True(window == null);
            AssertNoErrors();
        }

        [Fact]
        public void EmptyHistoryShowsASingleEmptyLine()
        {
            ChooseExercise("Squat");
            OpenHistoryWindow(1);

            var line = window.transform.GetChild(0).GetChild(0);
            Assert.Equal((true, false, false), (Shown(line, "Empty"), Shown(line, "Data"), Shown(line, "Set")));
            AssertNoErrors();
        }
    }
}
