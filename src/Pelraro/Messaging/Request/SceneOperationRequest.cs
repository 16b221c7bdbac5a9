/*
 * Describes a scene operation as a scene name plus an operation. It can wrap another request as
 * SubSceneRequest, so several operations form a chain.
 */
using System.Collections.Generic;
namespace Pelraro.Messaging.Request {
    public class SceneOperationRequest {
        public SceneOperationRequest(string sceneName, 
                            SceneOperation operation) 
            : this(sceneName, operation, null) {
        }
        public string SceneName {
            get;
            private set;
        } = null;
        public SceneOperation Operation {
            get;
            private set;
        } = SceneOperation.None;
        public SceneOperationRequest SubSceneRequest {
            get;
            private set;
        } = null;

        /// <summary>
        /// This constructor is private, so only CreateSceneRequest can attach a sub-request.
        /// </summary>
        private SceneOperationRequest(string sceneName, 
                            SceneOperation operation,
                            SceneOperationRequest subRequest) {
            SceneName = sceneName;
            Operation = operation;
            SubSceneRequest = subRequest;
        }

        public static SceneOperationRequest 
                            CreateSceneRequest(
                            Dictionary<string, SceneOperation> scenes){
            // Each entry wraps the request built so far, so the last one enumerated is outermost:
            // entries A then B yield B, whose SubSceneRequest is A. An empty dictionary returns
            // null.
            SceneOperationRequest request = null;
            foreach(var s in scenes){
                request = 
                    new SceneOperationRequest(s.Key, s.Value, request);
            }
            return request;
        }
    }
}
