/*
 * Takes the damage computed when the event was queued off the target's HP, gives the target 5 CP
 * for being hit, and then waits for the damage number popup to finish.
 */
using System.Collections;
using UnityEngine;

namespace Whispered.Battle.Event
{
    public class DamagedEvent : BattleEvent
    {
        string EffectPrefab { get; set; }

        BattleCharacter Target { get; set; }

        int DamageValue { get; set; }

        public DamagedEvent(BattleCharacter target, int damage)
        {
            this.Target = target;
            this.DamageValue = damage;
        }

        public override IEnumerator Execute()
        {
            // HP drops before the popup plays. IsBattleEnd, which runs after the whole list, sees
            // the new value.
            this.Target.AddHP(-this.DamageValue);
            this.Target.AddCP(5);
            yield return EventExecuter.Instance.PopUpDamageValue(this.DamageValue, this.Target);
        }
    }
}
