/*
 * A battle request in which the publisher guards, with a target; ActionType reports Guard.
 */
using Whispered.Battle;

namespace Pelraro.Messaging.Request {
    public class GuardRequest : BattleActionRequest {
        public override BattleAction ActionType {
            get;
        } = BattleAction.Guard;
        public GuardRequest(BattleCharacter publisher, BattleCharacter target) {
            Publisher = publisher;
            Target = target;
        }
    }
}
