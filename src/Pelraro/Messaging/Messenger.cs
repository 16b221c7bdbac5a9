/*
 * A thin layer over UniRx's global MessageBroker: Publish and Receive route messages by their type
 * parameter, and Subscribe can tie a subscription to a GameObject's lifetime. The two request
 * methods publish a message and then await a reply of another type. They subscribe before
 * publishing so that a reply sent synchronously during Publish is not missed.
 */
using System;
using System.Threading.Tasks;
using System.Runtime.CompilerServices;
using UniRx;
using UnityEngine;
using Pelraro.Messaging.Request;
using Pelraro.Messaging.Response;

namespace Pelraro.Messaging {
    public static class Messenger {
        public static void Publish<T>(T messageObject) where T : class {
            // MessageBroker keys on T as written, so a message published as a subclass type does
            // not reach subscribers of its base type.
            MessageBroker.Default.Publish(messageObject);
        }

        public static IDisposable Subscribe<T>(
                            Action<T> onNext, 
                            object caller = null) 
                            where T : class {
            var disposable = Receive<T>().Subscribe(onNext);
            // The check is for the exact type GameObject; if a component is passed, the
            // subscription stays untied and the caller must dispose it.
            if(caller != null && caller.GetType() == typeof(GameObject)) {
                disposable.AddTo((GameObject)caller);
            }
            return disposable;
        }
        public static IObservable<T> Receive<T>() where T : class {
            return MessageBroker.Default.Receive<T>();
        }

        public static async Task<V> RequestOnceTime<T, V>(T messageObject) 
                            where T : class 
                            where V : class {
            V result = default(V);
            var receiver = Receive<V>();
            var disposable = receiver.Subscribe(r => result = r);
            Publish(messageObject);
            // A non-null result means a handler replied synchronously inside Publish, so there is
            // no need to wait.
            if(result != default(V)) {
                disposable.Dispose();
                return result; 
            }
            // First completes on the next reply, so a reply published later ends the wait.
            result = await receiver.First();
            disposable.Dispose();
            return result;
        }

        public static async Task<InstanceResponse> InstanceRequest(
                            InstanceRequest messageObject) {
            InstanceResponse result = null;
            var receiver = Receive<InstanceResponse>();
            var disposable = receiver.Subscribe(r => result = r);
            Publish(messageObject);
            // Loops until a response names this call's Requester; the First predicate skips
            // responses meant for other requesters.
            while(
                result == null || 
                !result.IsRequest(messageObject.Requester)) {
                    Debug.Log($"roop : result {result}");
                    result = 
                        await receiver.First(r => r.IsRequest(messageObject.Requester));
            }
            disposable.Dispose();
            return result;
        }
    }
}
