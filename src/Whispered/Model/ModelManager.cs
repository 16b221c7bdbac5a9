/*
 * Keeps one shared pool of model instances and hands them out either in reply to instance requests
 * sent through Messenger or through direct accessors. The private constructor copies each class
 * name from ClassCatalog.MODEL_CATALOG into ClassList before calling CreateCatalog and
 * RegistClassRequest. CreateInstance then resolves types through ClassTypeCatalog. Each path
 * creates a model at most once per key and afterwards returns the pooled instance, so all callers
 * share its state.
 */
using System.Collections.Generic;
using UnityEngine;
using Pelraro.Messaging;
using Pelraro.Messaging.Response;
using Pelraro.Messaging.Request;
using UniRx;

using System;

using Whispered.Pattern;
using Whispered.Model.User.Player;
using Whispered.Model.Master.Training;


namespace Whispered.Model
{
    public class ModelManager : MVVMPattermManager
    {
        /// <summary>
        /// Created eagerly when the type initializes, so Load only rebuilds the manager if Instance
        /// has been set to null.
        /// </summary>
        public static ModelManager Instance { get; private set; } = new ModelManager();
        public static void Load()
        {
            if (Instance == null)
            {
                Instance = new ModelManager();
            }
        }
        private Dictionary<string, IModel> ModelPool { get; } = new Dictionary<string, IModel>();

        private ModelManager()
        {
            foreach (var kvp in ClassCatalog.MODEL_CATALOG)
            {
                ClassList.Add(kvp.Value);
            }

            CreateCatalog();
            RegistClassRequest();
        }


        /// <summary>
        /// A class name missing from ClassTypeCatalog returns without publishing any response.
        /// Otherwise an instance pooled under CreateKey(req) is reused and its constructor
        /// arguments are ignored; a new instance is built from req.ConstractorArgs and pooled
        /// before the InstanceResponse is published.
        /// </summary>
        protected override void CreateInstance(InstanceRequest req)
        {
            string clsName = req.RequestClassName;
            string key = CreateKey(req);
            if (ClassTypeCatalog.ContainsKey(clsName) == false)
            {
                return;
            }
            IModel instance = null;
            if (ModelPool.ContainsKey(key))
            {
                instance = ModelPool[key];

            }
            else
            {
                var type = ClassTypeCatalog[clsName];
                instance = (IModel)Activator.CreateInstance(type, req.ConstractorArgs);
                ModelPool.Add(key, instance);
            }

            Messenger.Publish<InstanceResponse>(new InstanceResponse(req, instance));

        }

        /// <summary>
        /// Created on first access with the parameterless constructor and stored under the UserData
        /// catalog key.
        /// </summary>
        public UserData UserData
        {
            get
            {
                if (ModelPool.ContainsKey(ClassCatalog.MODEL_CATALOG[ClassCatalog.MODEL.UserData]) == false)
                {
                    ModelPool[ClassCatalog.MODEL_CATALOG[ClassCatalog.MODEL.UserData]]
                        = new UserData();
                }
                return (UserData)ModelPool[ClassCatalog.MODEL_CATALOG[ClassCatalog.MODEL.UserData]];
            }
        }
        /// <summary>
        /// Appends "Setting" and matches the result against ClassCatalog.MODEL names; for example,
        /// "PushUp" becomes "PushUpSetting". The catalog value is used as both the pool key and the
        /// ClassTypeCatalog key. The first call creates the instance, whose constructor loads its
        /// file, and later calls return the pooled one. A name with no matching member yields null.
        /// </summary>
        public ITrainingSetting GetTrainingSetting(string training)
        {
            string trainingSetting = training + "Setting";

            foreach (ClassCatalog.MODEL model in Enum.GetValues(typeof(ClassCatalog.MODEL)))
            {
                if (trainingSetting == model.ToString())
                {
                    var key = ClassCatalog.MODEL_CATALOG[model];
                    if (ModelPool.ContainsKey(key) == false)
                    {
                        var type = ClassTypeCatalog[key];
                        var instance = (ITrainingSetting)Activator.CreateInstance(type);
                        ModelPool[key] = instance;
                    }
                    return (ITrainingSetting)ModelPool[key];
                }
            }

            return null;
        }

        /// <summary>
        /// Disposes each entry in Disposables when the manager is finalized.
        /// </summary>
        ~ModelManager()
        {
            foreach (IDisposable disposable in Disposables)
            {
                disposable.Dispose();
            }
        }
    }
}
