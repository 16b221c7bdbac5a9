/*
 * A reply to an InstanceRequest that hands the created object only to the object that asked for
 * it; any other caller gets null.
 */
using Pelraro.Messaging.Request;

namespace Pelraro.Messaging.Response {
    public class InstanceResponse {
        private object Requester {
            get; 
            set;
        } = null;
        private object RequestObject {
            get;
            set;
        } = null;
        public InstanceResponse(InstanceRequest request, 
                            object result) {
            Requester = request.Requester;
            RequestObject = result;
        }
        public bool IsRequest(object me) {
            // For object operands, == compares references, so only the very Requester instance
            // matches, never an equal copy.
            return me == Requester;
        }

        public object GetRequestObject(object me) {
            if(IsRequest(me)) {
                return RequestObject;
            } 
            return null;
        }
    }
}
