/*
 * Asks any listening manager to create an object of the class named by RequestClassName; Requester
 * identifies the asker so the reply can be matched back to it.
 */
namespace Pelraro.Messaging.Request {
    public class InstanceRequest {
        public string RequestClassName {
            get;
            private set;
        } = null;
        public object[] ConstractorArgs {
            get;
            private set;
        } = null;
        public object Requester {
            get;
            private set;
        } = null;
        /// <summary>
        /// When no extra arguments are given, params makes ConstractorArgs an empty array, not
        /// null.
        /// </summary>
        public InstanceRequest(
                        string requestClaeeName,
                        object requester,
                        params object[] args) {
            RequestClassName = requestClaeeName;
            Requester = requester;
            ConstractorArgs = args;
        }
    }
}
