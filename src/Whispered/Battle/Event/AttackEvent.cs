/*
 * Plays the attacker's hit effect and attack voice, waits 0.2 seconds, and then gives the attacker
 * 10 CP. BattleManager queues it just before the DamagedEvent that carries the damage.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Pelraro.Messaging;
using Pelraro.Messaging.Request;
using Pelraro.Sound;

namespace Whispered.Battle.Event
{
    /// <summary>
    /// こうげきの始終を定義するクラス。
    /// ダメージエフェクト処理とは別に。
    /// </summary>
    public class AttackEvent : BattleEvent
    {
        string EffectPrefab { get; set; }

        protected BattleCharacter Attacker { get; set; }

        public AttackEvent(BattleCharacter attacker)
        {
            this.Attacker = attacker;
        }

        public override IEnumerator Execute()
        {
            // The effect prefab depends on the attacker's side. Because isDistance is true,
            // PlayEffect places it at the center of the opposing side.
            GameObject effect = Attacker.IsPlayerble ? BattleResourceManager.Instance.MyAttackEffect : BattleResourceManager.Instance.EnemyAttackEffect;
            EventExecuter.Instance.PlayEffect(this.Attacker, effect, true);

            string voiceAddress = string.Format("voice_{0}_attack", Attacker.CharacterFilename + Attacker.CharacterStatus.VoiceTypeId);
            Messenger.Publish(SoundManagementRequest.CreateVoiceRequest(voiceAddress));
            yield return new WaitForSeconds(0.2f);

            // CP+10
            Attacker.AddCP(10);

        }
    }
}
