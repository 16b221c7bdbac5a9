/*
 * Carries no data; the message type alone is the signal.
 */
using Whispered.Battle;

namespace Pelraro.Messaging.Request {
    public class TrainingEndRequest {
        public TrainingEndRequest() {
        }
    }
}
