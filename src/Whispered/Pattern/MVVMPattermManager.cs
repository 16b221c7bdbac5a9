/*
 * Base for managers that build objects on request. Subclasses fill ClassList with type names,
 * CreateCatalog resolves them into ClassTypeCatalog, and RegistClassRequest subscribes
 * CreateInstance to every InstanceRequest on the global broker. CreateInstance answers with an
 * InstanceResponse for names it knows and stays silent otherwise, so several managers can share
 * one request stream.
 */
using System;
using System.Collections.Generic;
using Pelraro.Messaging.Request;
using Pelraro.Messaging.Response;
using UniRx;
using System.Text;

namespace Whispered.Pattern {
    public abstract class MVVMPattermManager {
        //ClassList is must add when class is created.
        protected List<string> ClassList {
            get; 
        } = new List<string>();
        protected Dictionary<string, Type> ClassTypeCatalog{
            get;
        } = new Dictionary<string, Type>();
        protected virtual List<IDisposable> Disposables {
            get; 
        } = new List<IDisposable>();

        protected virtual void CreateCatalog(){
            foreach(string item in ClassList){
                // Type.GetType resolves a name without an assembly only in the calling assembly
                // and the core library, and returns null otherwise; a duplicate name, or a second
                // call, makes Add throw.
                ClassTypeCatalog.Add(item, Type.GetType(item));
            }
        }

        protected virtual void RegistClassRequest(){
            var instanceRequestReceiver = 
                Pelraro.Messaging.
                Messenger.Receive<InstanceRequest>();
            IDisposable disposable = 
                instanceRequestReceiver.Subscribe(CreateInstance);
            // Kept in Disposables so that subclasses can end the subscription.
            Disposables.Add(disposable);
        }

        protected virtual void CreateInstance(InstanceRequest req){
            string keyName = req.RequestClassName;
            if(!ClassTypeCatalog.ContainsKey(keyName)){
                return;
            }
            Type type = ClassTypeCatalog[keyName];
            // Uses the parameterless constructor; ConstractorArgs are not passed.
            object instance = Activator.CreateInstance(type);
            Pelraro.Messaging.
                Messenger.
                Publish(new InstanceResponse(req, instance));
        }

        /// <summary>
        /// Joins the class name and each argument with underscores: "Enemy" with args 3 and "x"
        /// gives "Enemy_3_x". A null argument throws on ToString.
        /// </summary>
        protected virtual string CreateKey(InstanceRequest req){
            string requestClassName = req.RequestClassName;
            if(req.ConstractorArgs == null) {
                return requestClassName;
            }
            StringBuilder builder = 
                new StringBuilder(requestClassName);
            foreach(var arg in req.ConstractorArgs) {
                builder.AppendFormat("_{0}", arg.ToString());
            }
            return builder.ToString();
        }
    }
}
