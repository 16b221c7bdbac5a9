/*
 * Wraps an ICharacterStatus into mutable battle stats (HP, CP, attack, defence, agility), with HP
 * and CP backed by reactive properties so views can redraw when they change. The action methods
 * change no stats except the guard flag; they publish BattleActionRequest messages naming the
 * actor and a target, the opponent being read from BattleCharacterHolder.Instance at call time.
 * The OnClick methods act only for a playable character that is not in auto mode, while AutoMove
 * acts only in auto mode. AddHP and AddCP keep HP in 0..MaxHP and CP in 0..100.
 */
using UnityEngine;
using UniRx;
using Whispered.Model.User.Player;
using Pelraro.Messaging;
using Pelraro.Messaging.Request;
using Whispered.Model;

namespace Whispered.Battle
{
    /// <summary>
    /// バトルに参加するキャラクターの計算結果を計算データ
    /// </summary>
    public class BattleCharacter
    {
        public ICharacterStatus CharacterStatus { get; private set; }
        public string CharacterFilename {get;}
        public string CharacterIcon {get;}
        public string CharacterAttackEffect{get;}
        public string[] CharacterChargeSkillEffect {get;}
        public string Name { get; }
        public int HP { 
            get {
                return ReactiveHP.Value;
            }
            private set {
                ReactiveHP.Value = value;
            } 
        }
        public ReactiveProperty<int> ReactiveHP { get; } = new ReactiveProperty<int>();
        public int MaxHP { get; private set; }
        public int CP { 
            get {
                return ReactiveCP.Value;
            }
            private set {
                ReactiveCP.Value = value;
            } 
        }
        public ReactiveProperty<int> ReactiveCP { get; } = new ReactiveProperty<int>();
        public int Atk { get; private set; }
        private int _Defence = 0;
        public int Defence { 
            get {
                // While guarding, the reported defence is four times the stored value, e.g. a
                // stored 30 reads as 120; MovingInitialize clears the flag again.
                if(IsGuard)return _Defence*4;
                else return _Defence;
            } 
            private set{
                _Defence = value;
            }
        }
        public int Agility { get; private set; }
        public bool IsPlayerble { get; private set; } = false;
        public bool IsAutoMove { get; private set; } = false;
        public bool IsGuard { get; private set; } = false;

        #region 処理

        public BattleCharacter(ICharacterStatus status)
        {
            CharacterStatus = status;
            HP = status.HP;
            MaxHP = status.HP;
            CP = 0;
            Atk = status.Strength;
            Agility = status.Agility;
            Defence = status.Defence;
            // The icon key is "icon_" followed by the filename and body type id, e.g. filename "x"
            // with id 2 gives "icon_x2".
            CharacterIcon = "icon_"+status.CharacterFilename+status.BodyTypeId;
            CharacterFilename = status.CharacterFilename;
            Name = status.Name;
            // This compares exact runtime types, so only an instance of exactly this player status
            // class becomes playable and manual; any other status type becomes an auto-moving
            // non-player using the knock effect.
            if(status.GetType() == typeof(Model.User.Player.CharacterStatus)){
                IsPlayerble = true;
                IsAutoMove = false;
                CharacterAttackEffect = "eff_weapon_slash";
            }else{
                IsPlayerble = false;
                IsAutoMove = true;
                CharacterAttackEffect = "eff_weapon_knock";
            }
        }
        public void Attack(){
            BattleCharacter me = this;
            // The target depends on the side: a playable character targets the holder's Enemy, any
            // other character targets Me.
            BattleCharacter enemy = IsPlayerble ? BattleCharacterHolder.Instance.Enemy : BattleCharacterHolder.Instance.Me;
            Messenger.Publish<BattleActionRequest>(new AttackRequest(me,enemy));
        }
        public void Guard(){
            IsGuard = true;
            // The guard flag is set before publishing, so Defence already returns the quadrupled
            // value when the request is handled; the target is the character itself.
            Messenger.Publish<BattleActionRequest>(new GuardRequest(this,this));
        }
        public void ExecuteChargeSkill(){
            BattleCharacter me = this;
            BattleCharacter enemy = IsPlayerble ? BattleCharacterHolder.Instance.Enemy : BattleCharacterHolder.Instance.Me;
            Messenger.Publish<BattleActionRequest>(new ExecuteChargeSkillRequest(me,enemy));
        }
        public void AutoMove(){
            if(!IsAutoMove)return;
            // AddCP never lets CP exceed 100, so full CP is exactly 100; below that the auto move
            // is a plain attack.
            if(CP==100){
                ExecuteChargeSkill();
            }else Attack();
        }
        public void AddCP(int cp){
            // The unclamped sum is written to ReactiveCP first and then corrected, e.g. CP 90 with
            // AddCP(25) becomes 115 and then 100, and a value pushed below zero becomes 0.
            CP += cp;
            if(CP >100){
                CP = 100;
            }else if(CP <0){
                CP = 0;
            }
        }
        public void ResetCP(){
            CP = 0;
        }
        public void AddHP(int addValue = 0){
            // The clamp is decided before writing, so HP never leaves 0..MaxHP, e.g. HP 50 with
            // MaxHP 100 gives 100 for +80 and 0 for -70.
            if(HP + addValue > MaxHP){
                HP = MaxHP;
            }else if(HP + addValue < 0){
                HP = 0;
            }else{
                HP += addValue;
            }
        }
        public void OnClickAttack(){
            if(!IsPlayerble)return;
            if(IsAutoMove)return;
            Attack();
        }
        public void OnClickGuard(){
            if(!IsPlayerble)return;
            if(IsAutoMove)return;
            Guard();
        }
        public void OnClickChargeSkill(){
            if(!IsPlayerble)return;
            if(IsAutoMove)return;
            if(CP < 100)return;//スキルを使えるようになっていなければ不発
            ExecuteChargeSkill();
        }
        public void MovingInitialize(){
            IsGuard = false;
        }
        public void ToggleAutoMove(){
            IsAutoMove = !IsAutoMove;
        }
        public void FixStatus(int winCount){
            if(IsPlayerble)return;
            // This applies only to non-player characters and refills HP to the raised maximum;
            // with winCount 3, MaxHP rises by 600, Atk and Defence by 53 and Agility by 103.
            MaxHP += 200*winCount;
            HP = MaxHP;
            Atk += 50+winCount;
            Defence += 50+winCount;
            Agility += 100+winCount;
        }
        #endregion

    }
}
