/*
 * An immutable message naming a model, a trigger string and the requester object, all set once in
 * the constructor.
 */
namespace Pelraro.Messaging.Request {
    public class FigureMotionChangeRequest {
        public string RequestModelName {
            get;
            private set;
        } = null;
        public string Trigger {
            get;
            private set;
        } = null;
        public object Requester {
            get;
            private set;
        } = null;

        public FigureMotionChangeRequest(string modelName, string trigger, 
                            object requester) {
            RequestModelName = modelName;
            Trigger = trigger;
            Requester = requester;
        }
    }
}
