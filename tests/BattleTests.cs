/*
 * Plays the battle end to end through the game's scene loading, button wiring and turn system on
 * the test host. The constructor subscribes to the messenger and the turn list, recording each
 * sound, scene request and added turn into fields the tests read. EnterBattle writes the fighters'
 * data, registers prefabs and both scenes, boots Top and clicks Battle; BuildBattleScene then
 * fills the button, render, icon and cut-in fields, which stay unset until EnterBattle runs. Play
 * steps frames and ends each turn cut-in; Take clicks one action and plays until the player may
 * act again or a result window exists.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CharTween;
using Pelraro.Messaging;
using Pelraro.Messaging.Request;
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Whispered.Battle;
using Whispered.Model;
using Whispered.View.Training;
using Xunit;
using Object = UnityEngine.Object;

namespace Whispered.Tests
{
    /// <summary>The battle, entered from MenuButtonList's Battle key.</summary>
    public class BattleTests : GameTest, IDisposable
    {
        /// <summary>
        /// Scene requests as the constructor flattens them: each request's scene name and
        /// operation, sorted, so the nesting order of sub-requests does not matter; both closing a
        /// result and giving up are expected to publish this one.
        /// </summary>
        const string Home = "Menu Add, Status Add, Top Move";

        Button battleKey, attack, guard, cs, auto, menu;
        TurnCutin cutin;
        Animator cutinAnimator;
        GameObject myTurn, enemyTurn;
        BattleCharacterRender myRender, enemyRender;
        Image activeIcon, loadIcon;
        TurnCharacter[] waitIcons;
        /// <summary>
        /// cutins is how many cut-in animator states Play has already handled; turns counts entries
        /// added to the turn list since construction, which Take compares to see that a move went
        /// through.
        /// </summary>
        int cutins, turns;
        /// <summary>
        /// Optional per-frame hook that Play runs before its stop condition; the damage test uses
        /// it to sample the damage pop-ups.
        /// </summary>
        Action everyFrame;
        readonly List<string> sounds = new List<string>(), sceneRequests = new List<string>();
        readonly List<IDisposable> subscriptions = new List<IDisposable>();

        static BattleCharacter Me { get { return BattleCharacterHolder.Instance.Me; } }
        static BattleCharacter Enemy { get { return BattleCharacterHolder.Instance.Enemy; } }
        /// <summary>
        /// Result and MenuWindow search the scene on each read, so they are null until the window
        /// exists and again once it is destroyed.
        /// </summary>
        static ResultCloseButton Result { get { return Object.FindObjectOfType<ResultCloseButton>(); } }
        static BattleMenuWindow MenuWindow { get { return Object.FindObjectOfType<BattleMenuWindow>(); } }

        public BattleTests()
        {
            subscriptions.Add(Messenger.Receive<SoundManagementRequest>().Subscribe(r => sounds.Add(r.Filename)));
            subscriptions.Add(TurnGenerator.Instance.Turns.ObserveAdd().Subscribe(_ => turns++));
            subscriptions.Add(Messenger.Receive<SceneOperationRequest>().Subscribe(r =>
            {
                var parts = new List<string>();
                // Walks the SubSceneRequest chain, one "name operation" entry per request; for
                // Menu, Status and Top this sorts to the Home string whichever request is
                // outermost.
                for (var q = r; q != null; q = q.SubSceneRequest) parts.Add(q.SceneName + " " + q.Operation);
                sceneRequests.Add(string.Join(", ", parts.OrderBy(p => p)));
            }));
        }

        void IDisposable.Dispose()
        {
            foreach (var s in subscriptions) s.Dispose();
            // The explicit interface method cannot be called by its bare name, so this call
            // reaches the inherited Dispose rather than recursing.
            Dispose();
        }

        /// <summary>The enemy's master data as the start copies it, and the player's UserData.</summary>
        void SetUpFighters(int attackValue, int hp, int defence, int agility)
        {
            // File.Copy throws if the file is already there, so fighters are set up at most once
            // per test.
            Directory.CreateDirectory(SaveFolder);
            File.Copy(Path.Combine(Host.ContentFolder, "HorkeukamuiStatus"), Path.Combine(SaveFolder, "HorkeukamuiStatus"));
            var user = ModelManager.Instance.UserData;
            user.Name = "Aya";
            (user.Attack, user.HP, user.Defence, user.Agility, user.CharacterType, user.VoiceType) = (attackValue, hp, defence, agility, 1, 2);
        }

        /// <summary>Home's Battle key, then the Battle scene and its windows as their assets hold them.</summary>
        void EnterBattle(int attackValue, int hp, int defence, int agility, int seed)
        {
            SetUpFighters(attackValue, hp, defence, agility);
            // Seeded before the boot so each test's battle, random parts included, comes out the
            // same on every run.
            UnityEngine.Random.InitState(seed);
            Host.RegisterPrefab("BattleMenuWindow", () => Make("BattleMenuWindow", typeof(BattleMenuWindow)));
            // Each result window gets a Close child holding ResultCloseButton, so
            // Result.transform.parent names the window that opened.
            foreach (var window in new[] { "WinWindow", "LoseWindow" })
                Host.RegisterPrefab(window, () => { var w = Make(window); Child(w, "Close", typeof(ResultCloseButton)); return w; });
            Host.RegisterScene("Top", () =>
            {
                var list = Make("MenuButtonList");
                battleKey = Child(list, "Battle", typeof(Button)).GetComponent<Button>();
                Set(list.AddComponent<MenuButtonList>(), "m_Pair", Pairs(("Battle", battleKey)));
            });
            Host.RegisterScene("Battle", BuildBattleScene);
            TurnGenerator.Instance.DestroyBattle(); // as in a new run: no turns yet
            Host.Boot("Top");
            // The scene switch may take several frames; the test fails if Battle is not active
            // within ten.
            battleKey.onClick.Invoke();
            Assert.True(Host.StepUntil(() => ActiveScene == "Battle", 10));
        }

        /// <summary>
        /// BattleUI starts inactive and Attack, Guard and ChargeSkill start non-interactable, so
        /// PlayerTurn stays false until the battle itself enables Attack.
        /// </summary>
        void BuildBattleScene()
        {
            // Turn icons active from the load on, before the turns are made: one with and one without its Image.
            loadIcon = Make("IconFromLoad", typeof(Image)).GetComponent<Image>();
            Set(loadIcon.gameObject.AddComponent<TurnCharacterList>(), "ActiveCharacter", loadIcon);
            // This icon has no Image; the tests' AssertNoErrors catches TurnCharacterList failing
            // on it.
            Make("IconWithoutImage", typeof(TurnCharacterList));
            var ui = Make("BattleUI");
            ui.SetActive(false);
            (attack, guard, cs, auto, menu) = (UIButton(ui, "Attack"), UIButton(ui, "Guard"), UIButton(ui, "ChargeSkill"), UIButton(ui, "Auto"), UIButton(ui, "Menu"));
            attack.interactable = guard.interactable = cs.interactable = false;
            (myRender, enemyRender) = (Render(ui, "MyCharacter", false), Render(ui, "EnemyCharacter", true));
            activeIcon = Child(ui, "ActiveCharacter", typeof(Image)).GetComponent<Image>();
            Set(activeIcon.gameObject.AddComponent<TurnCharacterList>(), "ActiveCharacter", activeIcon);
            var wait = Child(ui, "WaitTurn");
            // Six wait icons, one per entry of the turn list, which the generator test shows
            // always holds six; the first test compares them index by index.
            waitIcons = Enumerable.Range(0, 6).Select(i => Child(wait, "Turn" + i, typeof(TurnCharacter)).GetComponent<TurnCharacter>()).ToArray();
            Set(wait.AddComponent<WaitTurnCharacterList>(), "CharacterList", waitIcons);

            var cutinObject = Make("TurnCutin", typeof(Animator));
            cutinAnimator = cutinObject.GetComponent<Animator>();
            var root = Child(cutinObject, "Root");
            // The cut-in root starts hidden; the first test checks both sides are hidden again
            // once the cut-ins have ended.
            root.SetActive(false);
            (myTurn, enemyTurn) = (Child(root, "MyTurn"), Child(root, "EnemyTurn"));
            cutin = cutinObject.AddComponent<TurnCutin>();
            // Each Set's result is passed on as the next Set's target, so one line fills several
            // fields of one component.
            Set(Set(Set(Set(cutin, "Animator", cutinAnimator), "MyTurn", myTurn), "EnemyTurn", enemyTurn), "Root", root);
            var executer = Make("EventExecuter").AddComponent<Whispered.Battle.Event.EventExecuter>();
            Set(Set(Set(executer, "MyCharacter", myRender), "EnemyCharacter", enemyRender), "TurnCutin", cutin);

            var manager = Make("BattleManager").AddComponent<BattleManager>();
            Set(Set(Set(Set(manager, "BattleUI", ui), "AttackButton", attack), "GuardButton", guard), "CSButton", cs);
            attack.onClick.AddListener(manager.OnClickAttact);
            guard.onClick.AddListener(manager.OnClickGurad);
            cs.onClick.AddListener(manager.OnClickChargeSkill);
            auto.onClick.AddListener(manager.OnClickAutoBattleButton);
            menu.onClick.AddListener(manager.OnClickMenuButton);
        }

        static Button UIButton(GameObject parent, string name) { return Child(parent, name, typeof(Image), typeof(Button)).GetComponent<Button>(); }

        static BattleCharacterRender Render(GameObject parent, string name, bool isEnemy)
        {
            var go = Child(parent, name);
            var render = Set(go.AddComponent<BattleCharacterRender>(), "isEnemy", isEnemy);
            // Each field gets a child of the same name holding a component of the listed type,
            // which Part and Text later find by that name.
            foreach (var (field, type) in new[] { ("CharacterImage", typeof(Image)), ("HPBar", typeof(Slider)), ("CPBar", typeof(Slider)),
                ("HPText", typeof(TextMeshProUGUI)), ("CPText", typeof(TextMeshProUGUI)), ("DamageText", typeof(TextMeshProUGUI)), ("CharacterName", typeof(TextMeshProUGUI)) })
                Set(render, field, Child(go, field, type).GetComponent(type));
            return render;
        }

        static T Part<T>(Component render, string name) where T : Component
        {
            // Inactive children are searched too; First throws when no child has the name, failing
            // the test there.
            return render.GetComponentsInChildren<T>(true).First(c => c.name == name);
        }

        static string Text(Component render, string name) { return Part<TextMeshProUGUI>(render, name).text; }

        /// <summary>Steps frames; the host ends each turn cut-in (its animation event) once it shows the mover's side.</summary>
        bool Play(Func<bool> until, int maxFrames = 900)
        {
            return Host.StepUntil(() =>
            {
                // PlayedStates grows by one per cut-in; comparing its count with cutins handles
                // each cut-in once, on the first frame it shows.
                if (cutinAnimator != null && cutinAnimator.PlayedStates.Count > cutins)
                {
                    cutins = cutinAnimator.PlayedStates.Count;
                    Assert.Equal("TurnCutin", cutinAnimator.PlayedStates.Last());
                    // The shown side must match the mover: MyTurn when the moving character is the
                    // player's, EnemyTurn otherwise, never both.
                    Assert.Equal(BattleManager.Instance.ReactiveMovingCharacter.Value.IsPlayerble, myTurn.activeInHierarchy);
                    Assert.NotEqual(myTurn.activeInHierarchy, enemyTurn.activeInHierarchy);
                    cutin.SetEndAnimation();
                }
                // Runs after the cut-in check and before the stop test, so the hook sees each
                // frame Play steps.
                everyFrame?.Invoke();
                return until();
            }, maxFrames);
        }

        /// <summary>
        /// Attack's interactable flag is the sign that the battle waits on the player.
        /// </summary>
        bool PlayerTurn() { return attack.interactable; }

        /// <summary>Clicks, then plays until the battle asks again or ends.</summary>
        void Take(Button button)
        {
            // Two waits: the turn counter rising shows the clicked move went through, and only
            // then does PlayerTurn mark a fresh prompt rather than the one just answered; either
            // wait also stops once a result window exists.
            int turn = turns;
            Click(button);
            Assert.True(Play(() => turns > turn || Result != null));
            Assert.True(Play(() => PlayerTurn() || Result != null));
        }

        static void Click(Button button)
        {
            // A button that is not interactable fails the test, with its name as the message,
            // instead of being clicked.
            Assert.True(button.interactable, button.name);
            button.onClick.Invoke();
        }

        static void AssertBarsFollow(BattleCharacterRender render, BattleCharacter character)
        {
            // HP text reads "HP/MaxHP" and CP text "CP%", while each slider holds the raw value:
            // for example 29450 HP of 30000 shows "29450/30000" with the bar at 29450.
            Assert.Equal(character.HP + "/" + character.MaxHP, Text(render, "HPText"));
            Assert.Equal(character.HP, Part<Slider>(render, "HPBar").value);
            Assert.Equal(character.CP + "%", Text(render, "CPText"));
            Assert.Equal(character.CP, Part<Slider>(render, "CPBar").value);
        }

        [Fact]
        public void ABattleIsFoughtWithTheButtonsToAWinAndTheResultGoesHome()
        {
            EnterBattle(400, 30000, 200, 50, 1);
            Assert.True(Play(PlayerTurn));
            Assert.False(Pelraro.LoadingWindowManager.Instance.gameObject.activeSelf);
            Assert.Equal(("Aya", "Horkeukamui"), (Text(myRender, "CharacterName"), Text(enemyRender, "CharacterName")));
            Assert.Equal(BattleResourceManager.Instance.EnemyFg, Part<Image>(enemyRender, "CharacterImage").sprite);
            Assert.Equal(BattleResourceManager.Instance.MyIcon, activeIcon.sprite);
            Assert.Equal(activeIcon.sprite, loadIcon.sprite);
            // At least one cut-in has played by the first player turn, and both of its sides are
            // hidden again.
            Assert.False(cutins == 0 || myTurn.activeInHierarchy || enemyTurn.activeInHierarchy);
            // Wait icon i shows the icon of the character moving in turn i.
            for (int i = 0; i < 6; i++)
                Assert.Equal(BattleResourceManager.Instance.GetCharacterIcon(TurnGenerator.Instance.Turns[i].moveCharacter), waitIcons[i].GetComponent<Image>().sprite);
            // The enemy has moved by itself, and the bars followed its hits.
            Assert.Contains("voice_horkeukamui1_attack", sounds);
            Assert.True(Me.HP < Me.MaxHP);
            AssertBarsFollow(myRender, Me);
            Assert.True(guard.interactable);
            // ChargeSkill is off at the start; the loop below attacks until it turns on.
            Assert.False(cs.interactable);

            // Attack: the effect, the voice, the hit and its pop-up.
            int hp = Enemy.HP, cp = Me.CP;
            Click(attack);
            var damageText = Part<TextMeshProUGUI>(enemyRender, "DamageText");
            // The pop-up text is the damage dealt, so it equals the enemy's HP drop.
            Assert.True(Play(() => damageText.text != ""));
            Assert.Equal((hp - Enemy.HP).ToString(), damageText.text);
            Assert.Contains("voice_player2_attack", sounds);
            Assert.Equal(new Vector3(0f, 200f, -1500f), Object.FindObjectsOfType<Transform>().Single(t => t.name == "eff_weapon_slash(Clone)").position);
            // Two frames on, the pop-up's first character has left its rest position, so the
            // CharTweener animation is running.
            Frames(2);
            Assert.NotEqual(Vector3.zero, damageText.GetComponent<CharTweener>().GetOffset(0));
            Assert.True(Play(() => damageText.text == ""));
            // Each attack adds 10 CP to the attacker.
            Assert.Equal(cp + 10, Me.CP);
            AssertBarsFollow(enemyRender, Enemy);
            AssertBarsFollow(myRender, Me);
            // A hidden render leaves its bars alone, and shows the values again once shown.
            myRender.gameObject.SetActive(false);
            Me.AddCP(5);
            Frames(2);
            Assert.Equal(cp + 10 + "%", Text(myRender, "CPText"));
            myRender.gameObject.SetActive(true);
            Frames(1);
            AssertBarsFollow(myRender, Me);
            Assert.True(Play(PlayerTurn));

            while (!cs.interactable) Take(attack);
            // After the loop above has raised CP until ChargeSkill turns on, the skill is used,
            // then a guard, then attacks until a result window appears.
            Take(cs);
            Assert.Contains("se_cs", sounds);
            Assert.Contains("voice_player2_chargeskill", sounds);
            Take(guard);
            Assert.Contains("se_defence", sounds);
            while (Result == null) Take(attack);

            Assert.Equal("WinWindow", Result.transform.parent.name);
            // One win is recorded under Horokeu_Win_Count; the loss test shows a loss leaves that
            // count unchanged.
            Assert.Equal(1, PlayerPrefs.GetInt("Horokeu_Win_Count", 0));
            Assert.Contains("se_battleWin", sounds);
            AssertBarsFollow(enemyRender, Enemy);
            Result.OnClickClose();
            // Closing the result publishes the Home request: Menu and Status added, Top moved to.
            Assert.Equal(Home, sceneRequests.Last());
            AssertNoErrors();
        }

        [Fact]
        public void WithAutoBattleOnBothSidesMoveByThemselvesToALoss()
        {
            // Two earlier wins: the battle start scales the enemy's stats by this count, checked
            // below.
            PlayerPrefs.SetInt("Horokeu_Win_Count", 2);
            EnterBattle(100, 5000, 0, 50, 2);
            Assert.True(Play(PlayerTurn));
            // FixStatus scaled the enemy by the win count, and only the enemy.
            Assert.Equal(new[] { 2900, 402, 152, 192 }, new[] { Enemy.MaxHP, Enemy.Atk, Enemy.Defence, Enemy.Agility });
            Assert.Equal(new[] { 5000, 100, 0, 50 }, new[] { Me.MaxHP, Me.Atk, Me.Defence, Me.Agility });
            Assert.Equal("2900/2900", Text(enemyRender, "HPText"));

            // Auto hands the player's turns to the game, and its click sounds se_ping2.
            Click(auto);
            Assert.Contains("se_ping2", sounds);
            // Within 3 frames the battle stops waiting on the player.
            Assert.True(Play(() => !PlayerTurn(), 3));
            bool offered = false;
            // offered records whether any frame up to the result had Attack interactable; it must
            // never happen, yet the player's attack or charge-skill voice plays at least twice, so
            // the player moved by itself.
            Assert.True(Play(() => { offered |= PlayerTurn(); return Result != null; }, 3000));
            Assert.False(offered);
            Assert.True(sounds.Count(s => s == "voice_player2_attack" || s == "voice_player2_chargeskill") >= 2);

            Assert.Equal("LoseWindow", Result.transform.parent.name);
            Assert.Contains("voice_player2_killed", sounds);
            // The player's HP ends at 0 of 5000, and the loss leaves the win count at 2.
            Assert.Equal("0/5000", Text(myRender, "HPText"));
            Assert.Equal(2, PlayerPrefs.GetInt("Horokeu_Win_Count", 0));
            AssertNoErrors();
        }

        [Fact]
        public void DamageFollowsTheFormulasAndGuardQuadruplesDefenceUntilTheNextMove()
        {
            // Attack + random(attack / 10) - defence, at least 0; the charge skill triples the attack.
            var ranges = new Dictionary<string, (int, int)>
            {
                // The ranges fit attack 200 against defence 150: 200 + 0..19 − 150 = 50..69, and
                // the charge skill 600 + 0..59 − 150 = 450..509; the enemy's 400 against 150 gives
                // 250..289 and 1200 + 0..119 − 150 = 1050..1169; guarded, 400 + 0..39 − 600 is
                // below 0, so 0. The upper ends show the random part stops one short of attack /
                // 10.
                ["enemy"] = (50, 69), ["enemy cs"] = (450, 509), ["me"] = (250, 289), ["me cs"] = (1050, 1169), ["guarded"] = (0, 0),
            };
            EnterBattle(200, 99999, 150, 190, 3);
            var hits = new List<(string, int)>();
            var shown = new Dictionary<BattleCharacterRender, string> { [myRender] = "", [enemyRender] = "" };
            everyFrame = () =>
            {
                foreach (var render in shown.Keys.ToList())
                {
                    var text = Text(render, "DamageText");
                    // A hit is counted once, on the frame its text first turns non-empty. It is
                    // named by the render it shows on: the enemy's render means the player hit; on
                    // the player's render, defence 600 (four times 150) means the hit came during
                    // a guard. " cs" is added when the last sound was a charge-skill voice.
                    if (text != "" && shown[render] == "")
                        hits.Add(((render == enemyRender ? "enemy" : Me.Defence == 4 * 150 ? "guarded" : "me") + (sounds.Last().EndsWith("_chargeskill") ? " cs" : ""), int.Parse(text)));
                    shown[render] = text;
                }
            };
            Assert.True(Play(PlayerTurn));
            while (TurnGenerator.Instance.Turns[0].moveCharacter == Me) Take(attack);
            // Attacks go first while the first queued turn is the player's; the guard must then
            // take exactly one enemy hit, of 0, and defence is back to 150 by the next player
            // turn.
            Take(guard);
            Assert.Equal(new[] { ("guarded", 0) }, hits.Where(h => h.Item1 == "guarded"));
            Assert.Equal(150, Me.Defence);

            while (!cs.interactable) Take(attack);
            // CP stays at 100 after another attack.
            Take(attack);
            // CP is capped: at 100 another attack adds nothing, and the text reads "100%".
            Assert.Equal(100, Me.CP);
            Assert.Equal("100%", Text(myRender, "CPText"));
            Click(cs);
            Assert.True(Play(() => Text(enemyRender, "DamageText") != ""));
            // Using the charge skill spends all 100 CP.
            Assert.Equal(0, Me.CP);

            Assert.Contains(hits, h => h.Item1 == "enemy cs");
            // Every recorded hit, of each kind, must fall in its range.
            foreach (var (kind, damage) in hits) Assert.InRange(damage, ranges[kind].Item1, ranges[kind].Item2);
            AssertNoErrors();
        }

        /// <summary>The ends the battle above does not reach: nothing lowers CP or heals.</summary>
        [Fact]
        public void CpDoesNotGoBelowZeroNorHpAboveMaxHp()
        {
            SetUpFighters(100, 800, 100, 50);
            // SetMyCharacter reads the UserData just written, with no battle scene.
            BattleCharacterHolder.Instance.SetMyCharacter();
            Me.AddCP(-30);
            Me.AddHP(-300);
            Me.AddHP(500);
            // CP cannot fall below 0 after −30, and HP 800 − 300 + 500 stops at 800, not 1000.
            Assert.Equal((0, 800), (Me.CP, Me.HP));
        }

        [Fact]
        public void TurnGeneratorKeepsSixTurnsPicksByAgilityAndDampsStreaks()
        {
            SetUpFighters(100, 1000, 100, 270);
            // The enemy comes from the copied status file and the player from UserData, with
            // agility 270 against the enemy's 90.
            BattleCharacterHolder.Instance.SetEnemy("HorkeukamuiStatus");
            BattleCharacterHolder.Instance.SetMyCharacter();
            UnityEngine.Random.InitState(4);
            var generator = TurnGenerator.Instance;
            // Initialize fills the list to six turns; Wait blocks until it finishes.
            generator.Initialize().Wait();
            Assert.Equal(6, generator.Turns.Count);

            // The player's share (agility 270 to 90) after each streak at the tail: agility / (streak + 1).
            var tally = new Dictionary<(int, int), (int all, int mine)>();
            for (int i = 0; i < 6000; i++)
            {
                // The turns after index 0, newest first; the two TakeWhile counts give how many of
                // the newest turns in a row were the player's and how many the enemy's, so one of
                // the two is 0 and the other at least 1.
                var tail = generator.Turns.Skip(1).Select(t => t.moveCharacter.IsPlayerble).Reverse().ToList();
                var streak = (tail.TakeWhile(p => p).Count(), tail.TakeWhile(p => !p).Count());
                generator.GetNextTurn();
                Assert.Equal(6, generator.Turns.Count);
                tally.TryGetValue(streak, out var n);
                // Tallies, per streak, how often the new sixth turn went to the player.
                tally[streak] = (n.all + 1, n.mine + (generator.Turns[5].moveCharacter.IsPlayerble ? 1 : 0));
            }
            // Only streaks seen at least 250 times are judged, and at least five kinds must
            // qualify.
            var counted = tally.Where(e => e.Value.all >= 250).ToList();
            Assert.True(counted.Count >= 5);
            foreach (var entry in counted)
            {
                // Each side's weight is its agility divided by its streak plus one: after two
                // player turns in a row, (2, 0), 270 / 3 = 90 against 90 gives a chance of 0.5;
                // after one enemy turn, (0, 1), 270 against 45 gives 270 / 315 ≈ 0.857.
                float mine = 270f / (entry.Key.Item1 + 1), enemy = 90f / (entry.Key.Item2 + 1), chance = mine / (mine + enemy);
                // The observed share must lie within 0.05 of that chance.
                Assert.InRange((float)entry.Value.mine / entry.Value.all, chance - 0.05f, chance + 0.05f);
            }
        }

        [Fact]
        public void TheMenuOpensOnlyBeforeAnActionIsChosenAndClosesOrGivesUp()
        {
            EnterBattle(400, 30000, 200, 50, 1);
            Assert.True(Play(PlayerTurn));
            menu.onClick.Invoke();
            // On the player's turn the menu window appears within 3 frames of the menu button.
            Assert.True(Play(() => MenuWindow != null, 3));
            var window = MenuWindow;
            Assert.Equal("BattleMenuWindow", window.name);
            window.OnClickClose();
            Frames(1);
            // Unity's == treats a destroyed object as null while the reference itself is not null,
            // so Assert.Null would not fit; the window is gone one frame after closing.
            Assert.True(window == null);

            // Once Attack is clicked, the menu button opens nothing, checked over 3 frames.
            Click(attack);
            menu.onClick.Invoke();
            Frames(3);
            Assert.Null(MenuWindow);

            Assert.True(Play(PlayerTurn));
            menu.onClick.Invoke();
            Assert.True(Play(() => MenuWindow != null, 3));
            // Giving up publishes the same Home request as closing a result, then Top becomes
            // active within 10 frames, and 60 more frames must pass without errors.
            MenuWindow.OnClickGiveUp();
            Assert.Equal(Home, sceneRequests.Last());
            Assert.True(Host.StepUntil(() => ActiveScene == "Top", 10));
            Frames(60);
            AssertNoErrors();
        }
    }
}
