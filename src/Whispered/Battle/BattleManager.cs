/*
 * Runs a turn-based battle between the player's character and one enemy as a coroutine loop. Each
 * turn takes the next Turn from TurnGenerator, makes its character the mover, enables the command
 * buttons on a manual player turn, and waits for a BattleActionRequest that arrives through
 * Messenger. The chosen action becomes BattleEvents in the shared EventList, which EventExecuter
 * plays and then empties. After each turn, the HP of both characters decides whether the battle
 * ends. Wins are counted in PlayerPrefs, and that count sets the enemy's status whenever this
 * component is enabled.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using Cysharp.Threading.Tasks;
using Pelraro;
using Pelraro.Messaging;
using Pelraro.Messaging.Request;
using Pelraro.Messaging.Response;
using Pelraro.Resource;
using Pelraro.Sound;
using System.Threading.Tasks;

namespace Whispered.Battle
{
    public class BattleManager : SingletonMonoBehaviour<BattleManager>
    {

        /// <summary>
        /// Stays hidden until ExecuteRequest activates it, which happens after the readiness
        /// checks.
        /// </summary>
        [SerializeField]
        GameObject BattleUI;

        [SerializeField]
        Button AttackButton;

        [SerializeField]
        Button GuardButton;

        /// <summary>
        /// Enabled only on a manual player turn where the mover has at least 100 CP.
        /// </summary>
        [SerializeField]
        Button CSButton;

        /// <summary>
        /// Holds the latest request. The Awake subscription overwrites it, and each turn of
        /// ExecuteRequest sets it back to null, so a request from an earlier turn is never acted on
        /// again.
        /// </summary>
        BattleActionRequest Action = null;

        /// <summary>
        /// Events for the current turn, in play order. EventExecuter.ExecuteEvent clears the list
        /// after playing it, so every turn starts with an empty list.
        /// </summary>
        List<Whispered.Battle.Event.BattleEvent> EventList { get; } = new List<Event.BattleEvent>();

        bool IsWin { get; set; }

        /// <summary>
        /// PlayerPrefs key, so the win count survives between sessions.
        /// </summary>
        const string WIN_COUNT_KEY = "Horokeu_Win_Count";

        public int WinCount
        {
            // Returns 0 until the first win has been stored.
            get { return PlayerPrefs.GetInt(WIN_COUNT_KEY, 0); }
        }

        /// <summary>
        /// Waits for resources first and then the turn generator, and only then drops any leftover
        /// action and events.
        /// </summary>
        public async System.Threading.Tasks.Task Initialize()
        {
            await BattleResourceManager.Instance.Initialize();
            await TurnGenerator.Instance.Initialize();
            this.Action = null;
            this.EventList.Clear();
        }

        /// <summary>
        /// Unity does not await an async void Awake, so OnEnable runs while Initialize is still
        /// pending. For that reason OnEnable polls the IsStandBy flags. The request subscription
        /// and the BGM start only after Initialize completes.
        /// </summary>
        async void Awake()
        {
            await this.Initialize();
            Messenger.Subscribe<BattleActionRequest>(a => this.Action = a).AddTo(this);
            Messenger.Publish(SoundManagementRequest.CreateBGMRequest(SoundEvent.PlayNow, "bgm_battle", true));
        }

        public async void OnEnable()
        {
            // The enemy's status is fixed from the number of stored wins before anything else
            // waits, so each win changes the next battle's enemy.
            BattleCharacterHolder.Instance.Enemy.FixStatus(Instance.WinCount);
            // WaitUntil checks the condition once per frame until it holds.
            await UniTask.WaitUntil(() => BattleResourceManager.Instance.IsStandBy);
            await UniTask.WaitUntil(() => TurnGenerator.Instance.IsStandBy);
            StartCoroutine(ExecuteRequest());
        }

        /// <summary>
        /// Actionを待機するCoroutine
        /// </summary>
        IEnumerator WaitSelectAction()
        {
            // The loop ends when a request arrives through the Awake subscription. For an
            // auto-moving character it ends instead right after one more AutoMove call. The flag
            // is rechecked every frame, so switching auto mode on during the wait also ends it.
            while (this.Action == null)
            {
                if (MovingCharacter.IsAutoMove)
                {
                    MovingCharacter.AutoMove();
                    break;
                }

                yield return null;
            }
        }

        /// <summary>
        /// ActionListを精査し、バトルを展開するメソッド
        /// </summary>
        IEnumerator ExecuteRequest()
        {
            // Each check yields at most one frame and does not loop. OnEnable has already awaited
            // both flags before starting this coroutine.
            if (!TurnGenerator.Instance.IsStandBy) yield return null;
            if (!BattleResourceManager.Instance.IsStandBy)  yield return null;
            this.BattleUI.gameObject.SetActive(true);
            yield return null;
            // The loading window is removed one frame after the battle UI is activated.
            LoadingWindowManager.Instance.UnsetLoadingWindow();

            // One iteration per turn. Only IsBattleEnd leaves the loop.
            while (true)
            {
                // 初期化
                this.Action = null;

                // 手番のキャラクターを取得
                Turn turn = this.NextTurn();
                BattleCharacter character = turn.moveCharacter;
                var prevMoveCharacter = MovingCharacter;
                // 行動中キャラクターを設定
                MovingCharacter = character;

                //  演出初期化
                //  ターンの演出
                if (prevMoveCharacter == null || prevMoveCharacter.IsPlayerble != MovingCharacter.IsPlayerble)
                {
                    yield return Event.EventExecuter.Instance.PopupTurnSprite(MovingCharacter);
                }
                MovingCharacter.MovingInitialize();

                MovingCharacter.AutoMove();

                // Enemy turns and auto turns leave every button disabled.
                if (MovingCharacter.IsPlayerble && !MovingCharacter.IsAutoMove)
                {
                    AttackButton.interactable = true;
                    GuardButton.interactable = true;

                    // CP comes from the events: an attack gives the attacker 10, being hit gives
                    // the target 5, and a charge skill resets it. So at least 100 CP must build up
                    // before this button opens.
                    if (MovingCharacter.CP >= 100)
                    {
                        CSButton.interactable = true;
                    }
                }

                // アクションが選択されるまで待機する
                yield return StartCoroutine(this.WaitSelectAction());

                // Buttons are disabled once an action is chosen, so presses while the events play
                // do nothing.
                AttackButton.interactable = false;
                GuardButton.interactable = false;
                CSButton.interactable = false;

                // アクションキューを作成
                switch (this.Action.ActionType)
                {
                    case BattleAction.Attack:
                        this.Attack();
                        break;
                    case BattleAction.Guard:
                        this.Guard();
                        break;
                    case BattleAction.ExecuteChargeSkill:
                        this.ExecuteChargeSkill();
                        break;
                    default:
                        // Continue skips event playback and the end check. The next iteration
                        // clears Action and moves on to the next turn.
                        Debug.LogErrorFormat("Invalid enum. {0}", System.Environment.StackTrace);
                        continue;
                }

                // アクションキューを展開する
                yield return StartCoroutine(Event.EventExecuter.Instance.ExecuteEvent(this.EventList));

                // The end is checked only after the whole event list has played. HP changes made
                // during playback are therefore seen here.
                if (this.IsBattleEnd())
                {
                    this.BattleEnd();
                    break;
                }
            }

        }

        /// <summary>
        /// アクション決定時のターン取得と手番更新
        /// </summary>
        Turn NextTurn()
        {
            return TurnGenerator.Instance.GetNextTurn();
        }


        /// <summary>
        /// The character is stored in ReactiveMovingCharacter, so other code can observe each
        /// change of mover.
        /// </summary>
        BattleCharacter MovingCharacter { get => ReactiveMovingCharacter.Value; set => ReactiveMovingCharacter.Value = value; }
        public ReactiveProperty<BattleCharacter> ReactiveMovingCharacter { get; } = new ReactiveProperty<BattleCharacter>();

        /// <summary>
        /// こうげき時の処理
        /// </summary>
        private void Attack()
        {
            // Damage is computed here, when the events are queued, so the number is fixed before
            // any event plays.
            var target = this.Action.Target as BattleCharacter;
            var publisher = this.Action.Publisher as BattleCharacter;

            // 先にこうげきアニメーションを入れる
            this.EventList.Add(new Event.AttackEvent(publisher));

            // ダメージを計算
            int damageValue = this.CalcDamage(publisher, target);

            // ダメージ処理
            this.EventList.Add(new Event.DamagedEvent(target, damageValue));
        }

        /// <summary>
        /// がーど時の処理
        /// </summary>
        private void Guard()
        {
            var target = this.Action.Target as BattleCharacter;
            var publisher = this.Action.Publisher as BattleCharacter;

            this.EventList.Add(new Event.GuardEvent(publisher));
        }

        /// <summary>
        /// けんせい時の処理
        /// </summary>
        private void ExecuteChargeSkill()
        {
            var target = this.Action.Target as BattleCharacter;
            var publisher = this.Action.Publisher as BattleCharacter;

            // 先にこうげきアニメーションを入れる
            this.EventList.Add(new Event.ChargeSkillEvent(publisher));

            // ダメージを計算
            int damageValue = this.CalcChargeSkillDamage(publisher, target);

            // ダメージ処理
            this.EventList.Add(new Event.DamagedEvent(target, damageValue));
        }

        /// <summary>
        /// 仮おいのダメージ計算
        /// ダメージが０以下にはしないように修正
        /// </summary>
        private int CalcDamage(BattleCharacter attacker, BattleCharacter target)
        {
            // Example: Atk 50 and Defence 20 give a random bonus of 0 to 4, so the damage is 30 to
            // 34.
            int a = attacker.Atk;
            int d = target.Defence;
            System.Random r = new System.Random();
            // Next(n) returns a value from 0 to n-1, and Next(0) returns 0. The cast truncates, so
            // an Atk below 10 gets no random bonus.
            int randA = r.Next((int)(a * 0.1));

            int value = a + randA - d;
            // Clamping at 0 keeps a high Defence from healing the target through DamagedEvent.
            if (value < 0) value = 0;
            Debug.LogFormat("Attack:{0}->{1}\n atk:{2}, def:{3}, randAtk:{4}\ntotalDamage:{5}", attacker.Name, target.Name, a, d, randA, value);
            return value;
        }


        /// <summary>
        /// 仮おいのダメージ計算
        /// ダメージが０以下にはしないように修正
        /// </summary>
        private int CalcChargeSkillDamage(BattleCharacter attacker, BattleCharacter target)
        {
            // Example: Atk 50 becomes 150, the bonus is 0 to 14, and with Defence 20 the damage is
            // 130 to 144.
            int a = attacker.Atk * 3;
            int d = target.Defence;
            System.Random r = new System.Random();
            int randA = r.Next((int)(a * 0.1));

            int value = a + randA - d;
            if (value < 0) value = 0;
            Debug.LogFormat("ChargeSkill:{0}->{1}\n atk:{2}, def:{3}, randAtk:{4}\ntotalDamage:{5}", attacker.Name, target.Name, a, d, randA, value);
            return value;
        }

        /// <summary>
        /// The player's HP is checked first, so if both sides are at 0 or below the result is a
        /// loss.
        /// </summary>
        private bool IsBattleEnd()
        {
            if (BattleCharacterHolder.Instance.Me.HP <= 0)
            {
                this.IsWin = false;
                return true;
            }

            if (BattleCharacterHolder.Instance.Enemy.HP <= 0)
            {
                this.IsWin = true;
                return true;
            }

            return false;
        }

        /// <summary>
        /// ExecuteRequest calls this and breaks out of its loop at once, without waiting for the
        /// result window to load.
        /// </summary>
        private async void BattleEnd()
        {
            if (this.IsWin)
            {
                // The increased count reaches the enemy through FixStatus the next time OnEnable
                // runs.
                PlayerPrefs.SetInt(WIN_COUNT_KEY, this.WinCount + 1);
                // On a win the BGM stops before the victory sound. On a loss the BGM keeps
                // playing, and only the defeat voice is requested before the lose window.
                Messenger.Publish(SoundManagementRequest.CreateBGMRequest(SoundEvent.StopNow, "", false));
                Messenger.Publish(SoundManagementRequest.CreateSERequest("se_battleWin"));

                await ResourceLoader.Instantiate("WinWindow");
            }
            else
            {
                string killVoice = "voice_" + BattleCharacterHolder.Instance.Me.CharacterFilename + BattleCharacterHolder.Instance.Me.CharacterStatus.VoiceTypeId + "_killed";
                Messenger.Publish(SoundManagementRequest.CreateVoiceRequest(killVoice));
                await ResourceLoader.Instantiate("LoseWindow");

            }
        }

        /// <summary>
        /// UIのボタン機能を配置
        /// </summary>

        public void OnClickAttact()
        {
            // Ignored before the first turn has set a mover.
            if (this.MovingCharacter == null) return;
            this.MovingCharacter.OnClickAttack();
        }

        public void OnClickGurad()
        {
            if (this.MovingCharacter == null) return;
            Messenger.Publish(SoundManagementRequest.CreateSERequest("se_defence"));
            this.MovingCharacter.OnClickGuard();
        }

        public void OnClickChargeSkill()
        {
            if (this.MovingCharacter == null) return;
            this.MovingCharacter.OnClickChargeSkill();
        }

        /// <summary>
        /// Toggles auto mode on the player's own character, whichever side is currently moving.
        /// </summary>
        public void OnClickAutoBattleButton()
        {
            Messenger.Publish(SoundManagementRequest.CreateSERequest("se_ping2"));
            BattleCharacterHolder.Instance.Me.ToggleAutoMove();
        }

        public async void OnClickMenuButton()
        {
            // A non-null Action means a choice was already made this turn. It also stays set after
            // the battle ends, because the loop exits without clearing it.
            if (this.Action != null) return;
            Messenger.Publish(SoundManagementRequest.CreateSERequest("se_ping2"));
            await ResourceLoader.Instantiate("BattleMenuWindow");
        }
    }
}
