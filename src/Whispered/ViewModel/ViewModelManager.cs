/*
 * Creates view models on request and caches them. The constructor copies every class name from
 * VIEWMODEL_CATALOG into ClassList and then calls the inherited CreateCatalog and
 * RegistClassRequest. CreateInstance answers an InstanceRequest by publishing an InstanceResponse
 * that carries either a pooled view model or a new one built by reflection and then pooled.
 */
using System;
using System.Collections.Generic;
using Pelraro.Messaging;
using Pelraro.Messaging.Request;
using Pelraro.Messaging.Response;
using UnityEngine;
using Whispered.Pattern;
using Whispered.ViewModel.Title;
using Whispered.ViewModel.Top;
using Whispered.ViewModel.Training;

namespace Whispered.ViewModel
{
    public class ViewModelManager : MVVMPattermManager
    {
        public static ViewModelManager Instance { get; private set; } = new ViewModelManager();

        private Dictionary<string, IViewModel> ModelPool { get; } = new Dictionary<string, IViewModel>();
        
        /// <summary>
        /// The static initializer already sets Instance, so this builds a new manager only after
        /// Instance has become null.
        /// </summary>
        public static void Load() {
            if(Instance == null){
                Instance = new ViewModelManager();
            }
        }

        private ViewModelManager()
        {
            foreach(var item in ClassCatalog.VIEWMODEL_CATALOG)
            {
                ClassList.Add(item.Value);
            }

            CreateCatalog();
            RegistClassRequest();
        }

        protected override void CreateInstance(InstanceRequest req)
        {   
            //要求を受け取ったClass名
            string name = req.RequestClassName;

            //要求クラスからキーを生成。Modelをプールしているかどうか判定に使う
            string key = CreateKey(req);

            //要求を受け取ったクラスが存在しないなら
            if (!ClassTypeCatalog.ContainsKey(name))
            { 
                // An unknown class name returns here, and this method publishes nothing for that
                // request.
                return;
            }


            IViewModel instance = null;

            //すでに作られている場合、プールから取ってくる。
            if (ModelPool.ContainsKey(key))
            {
                instance = ModelPool[key];
            }
            else
            {
                
                //対象クラスのクラス型を取得
                var type = ClassTypeCatalog[name];
                //クラスから、オブジェクトを生成
                instance = (IViewModel)Activator.CreateInstance(type, req.ConstractorArgs);
                //プールに加える
                ModelPool.Add(key, instance);
            }
            // Requests that yield the same key receive the same pooled instance.
            Messenger.Publish(new InstanceResponse(req, instance));
        }

        ~ViewModelManager()
        {
            foreach(var item in Disposables)
            {
                item.Dispose();
            }
        }
    }
}
