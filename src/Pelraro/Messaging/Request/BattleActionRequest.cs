/*
 * Base for battle requests that carry who acts, on whom, and which action. Subclasses set both
 * characters through protected setters and override ActionType, which is None here.
 */
using UnityEngine;
using Whispered.Battle;

namespace Pelraro.Messaging.Request {
    public abstract class BattleActionRequest {
        public BattleCharacter Publisher {
            get;
            protected set;
        }
        public BattleCharacter Target {
            get; 
            protected set;
        }
        public virtual BattleAction ActionType {
            get;
        } = BattleAction.None;

        protected BattleActionRequest() {}
    }
}
