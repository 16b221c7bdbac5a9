using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Pelraro;
using Pelraro.Messaging;
using Pelraro.Messaging.Request;
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Whispered.Battle;
using Whispered.Model;
using Whispered.View;
using Whispered.View.Top;
using Whispered.View.Training;
using Xunit;

namespace Whispered.Tests
{
    /// <summary>Home — TopView, StatusSetter, MenuView, BackHomeButton and MenuButtonList.</summary>
    public class HomeTests : GameTest, IDisposable
    {
        TopView topView;
        GameObject figure;
        Image background;
        StatusSetter statusSetter;
        readonly Dictionary<string, TextMeshProUGUI> statusTexts = new Dictionary<string, TextMeshProUGUI>();
        readonly List<IDisposable> subscriptions = new List<IDisposable>();

        /// <summary>The master data the model reads from the save folder, copied there as Initializer copies it.</summary>
        void CopyMasterData()
        {
            Directory.CreateDirectory(SaveFolder);
            foreach (var address in File.ReadAllText(Path.Combine(Host.ContentFolder, "MasterDataList")).Split(','))
                File.Copy(Path.Combine(Host.ContentFolder, address), Path.Combine(SaveFolder, address), true);
        }

        List<T> Record<T>() where T : class
        {
            var list = new List<T>();
            subscriptions.Add(Messenger.Receive<T>().Subscribe(list.Add));
            return list;
        }

        static Sprite RegisterSprite(string address)
        {
            var sprite = Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), Vector2.zero, 100);
            Host.RegisterAsset(address, sprite);
            return sprite;
        }

        /// <summary>The Top scene: TopView with its background image and the Figure parent.</summary>
        void RegisterTopScene()
        {
            Host.RegisterPrefab("Horkeukamui", () => Make("Horkeukamui", typeof(Animator)));
            Host.RegisterScene("Top", () =>
            {
                var root = Make("TopView");
                background = Child(root, "Background", typeof(Image)).GetComponent<Image>();
                figure = Child(root, "Figure");
                topView = root.AddComponent<TopView>();
                Set(topView, "_ViewModelClassName", ClassCatalog.VIEWMODEL.TopViewModel);
                Set(topView, "_BackgroundImage", background);
                Set(topView, "_Figure", figure);
            });
        }

        /// <summary>The Status scene: StatusSetter with its icon and the five texts.</summary>
        void RegisterStatusScene()
        {
            Host.RegisterScene("Status", () =>
            {
                var root = Make("StatusView");
                statusSetter = root.AddComponent<StatusSetter>();
                Set(statusSetter, "Icon", Child(root, "Icon", typeof(Image)).GetComponent<Image>());
                foreach (var field in new[] { "Name", "Attack", "Hp", "Defence", "Agirity" })
                    Set(statusSetter, field, statusTexts[field] = Child(root, field, typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>());
            });
        }

        /// <summary>The Menu scene: MenuView and MenuButtonList with its key and button pairs.</summary>
        Dictionary<string, Button> RegisterMenuScene(params string[] keys)
        {
            var buttons = new Dictionary<string, Button>();
            Host.RegisterScene("Menu", () =>
            {
                var root = Make("MenuView", typeof(MenuView));
                var list = Child(root, "MenuButtonList");
                list.SetActive(false);
                foreach (var key in keys)
                    buttons[key] = Child(list, key + "Button", typeof(Image), typeof(Button)).GetComponent<Button>();
                Set(list.AddComponent<MenuButtonList>(), "m_Pair", Pairs(keys.Select(k => (k, buttons[k])).ToArray()));
                list.SetActive(true);
            });
            return buttons;
        }

        static List<(string, SceneOperation)> Chain(SceneOperationRequest request)
        {
            var chain = new List<(string, SceneOperation)>();
            for (var r = request; r != null; r = r.SubSceneRequest) chain.Add((r.SceneName, r.Operation));
            return chain.OrderBy(x => x.Item1).ToList();
        }

        static UserData SavedUser(string name)
        {
            var user = ModelManager.Instance.UserData;
            user.Name = name;
            user.CharacterType = 2;
            user.Attack = 31;
            user.HP = 420;
            user.Defence = 27;
            user.Agility = 19;
            user.Save();
            return user;
        }

        GameObject Loading { get { return LoadingWindowManager.Instance.gameObject; } }

        /// <summary>The broker lives for the whole process, so this test's subscriptions end with it.</summary>
        public new void Dispose()
        {
            subscriptions.ForEach(s => s.Dispose());
            base.Dispose();
        }

        [Fact]
        public void TopViewBuildsTheFigureAndBackgroundOfTopModelPlaysTheMainBgmAndClearsTheLoadingWindow()
        {
            CopyMasterData();
            var bg = RegisterSprite("bg_top");
            RegisterTopScene();
            Host.Boot(null);
            var instanceRequests = Record<InstanceRequest>();
            var sounds = Record<SoundManagementRequest>();

            Messenger.Publish(new SceneOperationRequest("Top", SceneOperation.Move));
            Assert.True(Loading.activeSelf);
            Assert.True(Host.StepUntil(() => !Loading.activeSelf, 60));
            Frames(5);

            Assert.Contains(instanceRequests, r => r.Requester == (object)topView
                && r.RequestClassName == ClassCatalog.VIEWMODEL_CATALOG[ClassCatalog.VIEWMODEL.TopViewModel]);
            var model = Assert.Single(figure.transform.Cast<Transform>());
            Assert.Equal("Horkeukamui", model.name);
            Assert.Equal(new Vector3(0, -150, 0), model.position);
            Assert.Equal(new Vector3(100, 100, 100), model.localScale);
            Assert.Same(bg, background.sprite);
            Assert.Contains(sounds, s => s.Filename == "bgm_main" && s.Channel == Pelraro.Sound.SoundChannel.BGM && s.IsLoop);

            var motions = Record<FigureMotionChangeRequest>();
            UnityEngine.Random.InitState(4);
            for (int i = 0; i < 40; i++) topView.OnClickFigure();
            var clicks = motions.Where(m => m.Requester == (object)topView).ToList();
            Assert.Equal(40, clicks.Count);
            Assert.All(clicks, m => Assert.Equal("Horkeukamui", m.RequestModelName));
            Assert.Equal(new[] { "Stay1", "Stay2" }, clicks.Select(m => m.Trigger).Distinct().OrderBy(t => t));
            AssertNoErrors();
        }

        [Fact]
        public void StatusSetterShowsTheIconNameAndStatsOfTheSavedUser()
        {
            SavedUser("Aoi");
            var icon = RegisterSprite("icon_player2");
            RegisterStatusScene();
            Host.Boot(null);

            Messenger.Publish(new SceneOperationRequest("Status", SceneOperation.Add));
            Assert.True(Host.StepUntil(() => statusSetter != null && statusTexts["Agirity"].text != "", 60));

            Assert.Same(icon, statusSetter.GetComponentInChildren<Image>().sprite);
            Assert.Equal(new[] { "Aoi", "31", "420", "27", "19" },
                new[] { "Name", "Attack", "Hp", "Defence", "Agirity" }.Select(f => statusTexts[f].text));
            Assert.False(Loading.activeSelf);
            AssertNoErrors();
        }

        [Fact]
        public void TrainingSelectAndConfigRequestTheirSceneWithGoHomeAndOtherKeysDoNothing()
        {
            var buttons = RegisterMenuScene("TrainingSelect", "Config", "", "Shop");
            Host.Boot("Menu");
            var requests = Record<SceneOperationRequest>();

            buttons[""].onClick.Invoke();
            buttons["Shop"].onClick.Invoke();
            Assert.Empty(requests);
            buttons["TrainingSelect"].onClick.Invoke();
            buttons["Config"].onClick.Invoke();

            Assert.Equal(2, requests.Count);
            Assert.Equal(new[] { ("GoHome", SceneOperation.Add), ("TrainingSelect", SceneOperation.Move) }, Chain(requests[0]));
            Assert.Equal(new[] { ("Config", SceneOperation.Move), ("GoHome", SceneOperation.Add) }, Chain(requests[1]));
            AssertNoErrors();
        }

        [Fact]
        public void BattleSetsTheEnemyFromItsMasterDataAndThePlayerFromUserDataBeforeRequestingBattle()
        {
            CopyMasterData();
            var user = SavedUser("Ren");
            var buttons = RegisterMenuScene("Battle");
            Host.Boot("Menu");
            var holder = BattleCharacterHolder.Instance;
            var (oldMe, oldEnemy) = (holder.Me, holder.Enemy);
            var seen = new List<(BattleCharacter me, BattleCharacter enemy, List<(string, SceneOperation)> chain)>();
            subscriptions.Add(Messenger.Receive<SceneOperationRequest>().Subscribe(r => seen.Add((holder.Me, holder.Enemy, Chain(r)))));

            buttons["Battle"].onClick.Invoke();

            var (me, enemy, chain) = Assert.Single(seen);
            Assert.Equal(new[] { ("Battle", SceneOperation.Move) }, chain);
            Assert.NotSame(oldEnemy, enemy);
            Assert.NotSame(oldMe, me);
            Assert.Equal(("Horkeukamui", "horkeukamui", 2500, 350, 100, 90, false),
                (enemy.Name, enemy.CharacterFilename, enemy.HP, enemy.Atk, enemy.Defence, enemy.Agility, enemy.IsPlayerble));
            Assert.Equal((user.Name, 420, 31, 27, 19, true, "icon_player2"),
                (me.Name, me.HP, me.Atk, me.Defence, me.Agility, me.IsPlayerble, me.CharacterIcon));
            Assert.True(Host.StepUntil(() => ActiveScene == "Battle", 30));
            AssertNoErrors();
        }

        [Fact]
        public void BackHomeButtonRequestsHomeAndTheThreeViewsClearTheLoadingWindow()
        {
            CopyMasterData();
            SavedUser("Kai");
            RegisterTopScene();
            RegisterStatusScene();
            RegisterMenuScene("TrainingSelect");
            BackHomeButton backHome = null;
            Host.RegisterScene("GoHome", () =>
            {
                backHome = Make("BackHomeButton", typeof(Image), typeof(Button)).AddComponent<BackHomeButton>();
                backHome.GetComponent<Button>().onClick.AddListener(backHome.OnClickHomeButton);
            });
            Host.Boot("GoHome");
            var requests = Record<SceneOperationRequest>();

            backHome.GetComponent<Button>().onClick.Invoke();

            Assert.Equal(new[] { ("Menu", SceneOperation.Add), ("Status", SceneOperation.Add), ("Top", SceneOperation.Move) }, Chain(Assert.Single(requests)));
            Assert.True(Loading.activeSelf);
            Assert.True(Host.StepUntil(() => !Loading.activeSelf, 60));
            Assert.Equal("Top", ActiveScene);
            Assert.Equal(new[] { "Menu", "Status", "Top" }, LoadedScenes.OrderBy(s => s));
            Frames(5);
            Assert.Single(figure.transform.Cast<Transform>());
            AssertNoErrors();
        }
    }
}
