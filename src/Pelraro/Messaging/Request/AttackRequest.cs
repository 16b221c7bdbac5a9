/*
 * A battle request in which the publisher attacks the target; ActionType reports Attack.
 */
using Whispered.Battle;

namespace Pelraro.Messaging.Request {
    public class AttackRequest : BattleActionRequest
    {
        public override BattleAction ActionType {
            get;
        } = BattleAction.Attack;
        public AttackRequest(BattleCharacter publisher, BattleCharacter target) {
            Publisher = publisher;
            Target = target;
        }
    }
}
