/*
 * Carries no data; the message type alone is the signal.
 */
namespace Pelraro.Messaging.Request {
    public class CountCompleteRequest {
        public CountCompleteRequest() {}
    }
}
