/*
 * Base for battle skills. Execute does nothing unless a subclass overrides it.
 */
using UnityEngine;

namespace Whispered.Battle
{
    public abstract class BattleSkill
    {
        public virtual void Execute(BattleCharacter target)
        {
            return;
        }
    }
}
