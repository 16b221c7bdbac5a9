/*
 * An attack request whose ActionType is ExecuteChargeSkill; it passes "is AttackRequest" checks,
 * but it only reaches broker subscribers of its own type.
 */
using Whispered.Battle;

namespace Pelraro.Messaging.Request {
    public class ExecuteChargeSkillRequest : AttackRequest {
        public override BattleAction ActionType {
            get;
        } = BattleAction.ExecuteChargeSkill;
        public ExecuteChargeSkillRequest(BattleCharacter publisher, BattleCharacter target) : base(publisher, target) {
        }
    }
}
