/*
 * Base for queued battle steps. By default, Execute finishes without yielding anything.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Whispered.Battle.Event
{
    public abstract class BattleEvent
    {
        public virtual IEnumerator Execute()
        {
            yield break;
        }
    }
}
