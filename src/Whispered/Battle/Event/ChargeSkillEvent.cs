/*
 * Charge-skill form of the attack step. It replaces the base Execute entirely, so there is no
 * 0.2-second wait and no CP gain. It plays the skill sound and voice first, shows the effect after
 * 2.5 seconds, and then resets the attacker's CP.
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
    /// こうけんせいイベント
    /// </summary>
    public class ChargeSkillEvent : AttackEvent
    {
        string[] EffectPrefab { get; set; }

        public ChargeSkillEvent(BattleCharacter attacker) : base(attacker)
        {
        }

        public override IEnumerator Execute()
        {
            Messenger.Publish(SoundManagementRequest.CreateSERequest("se_cs"));
            GameObject effect = Attacker.IsPlayerble ? BattleResourceManager.Instance.MyAttackEffect : BattleResourceManager.Instance.EnemyAttackEffect;
            string voiceAddress = string.Format("voice_{0}_chargeskill", Attacker.CharacterFilename + Attacker.CharacterStatus.VoiceTypeId);
            Messenger.Publish(SoundManagementRequest.CreateVoiceRequest(voiceAddress));
            yield return new WaitForSeconds(2.5f);
            EventExecuter.Instance.PlayEffect(this.Attacker, effect, true);
            Attacker.ResetCP();
        }
    }
}
