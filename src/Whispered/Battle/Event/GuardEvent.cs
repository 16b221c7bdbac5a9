/*
 * Queue step for a guard action. It keeps the guarding character but plays nothing and finishes at
 * once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Whispered.Battle.Event
{
    /// <summary>
    /// ガードイベント
    /// </summary>
    public class GuardEvent : BattleEvent
    {
        BattleCharacter Target { get; set; }

        public GuardEvent(BattleCharacter target)
        {
            this.Target = target;
        }

        public override IEnumerator Execute()
        {
            yield break;
        }
    }
}
