using Whispered.Battle;

namespace Pelraro.Messaging.Request {
    public class DamagedRequest : BattleActionRequest{
        public override BattleAction ActionType {
            get;
        } = BattleAction.Damaged;
        /// <summary>
        /// These hide the base Publisher and Target, so code reading through a BattleActionRequest
        /// reference sees unset values.
        /// </summary>
        public BattleCharacter Publisher {
            get;
            private set;
        }
        public BattleCharacter Target {
            get;
            private set;
        }
        public DamagedRequest(BattleCharacter publisher) {
            Publisher = publisher;
        }
    }
}
