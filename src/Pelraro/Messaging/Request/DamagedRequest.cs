using Whispered.Battle;

namespace Pelraro.Messaging.Request {
    public class DamagedRequest : BattleActionRequest{
        public override BattleAction ActionType {
            get;
        } = BattleAction.Damaged;
        /// <summary>
        /// These hide the base Publisher and Target; the constructor sets the base Publisher too,
        /// so code reading through a BattleActionRequest reference sees it.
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
            base.Publisher = publisher;
        }
    }
}
