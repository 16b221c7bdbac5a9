/*
 * View model for the training select screen. It copies the figure's name, scale and position from
 * a model into reactive properties, and turns motion triggers into FigureMotionChangeRequest
 * messages. The constructor starts CreateModel, which assigns Model only when its awaited request
 * completes, and calls Initialize straight after, and Initialize reads Model. Reset reloads the
 * model and runs Initialize again.
 */
using UnityEngine;
using UniRx;
using Pelraro.Messaging;
using Pelraro.Messaging.Request;
using Pelraro.Messaging.Response;
using System;
using System.Collections.Generic;

namespace Whispered.ViewModel.Training
{
    public class TrainingSelectViewModel :  ITrainingSelectViewModel, IFigureViewModel, IViewModel
     {
        public ReactiveProperty<string> BackgroundFilename { get; private set; } = new ReactiveProperty<string>();
        public ReactiveProperty<string> FigureModelName { get; private set; } = new ReactiveProperty<string>();
        public ReactiveProperty<string> FigureMotion { get; private set; } = new ReactiveProperty<string>();
        public ReactiveProperty<float> FigureXScale { get; private set; } = new ReactiveProperty<float>();
        public ReactiveProperty<float> FigureYScale { get; private set; } = new ReactiveProperty<float>();
        public ReactiveProperty<float> FigureZScale { get; private set; } = new ReactiveProperty<float>();
        public ReactiveProperty<float> FigurePositionX { get; private set; } = new ReactiveProperty<float>();
        public ReactiveProperty<float> FigurePositionY { get; private set; } = new ReactiveProperty<float>();
        public ReactiveProperty<float> FigurePositionZ { get; private set; } = new ReactiveProperty<float>(); 

        private Whispered.Model.ITrainingSelectModel Model { get; set; } = null;

        private ClassCatalog.MODEL ClassName { get; } = ClassCatalog.MODEL.TrainingSelectModel;
        private List<IDisposable> disposable = new List<IDisposable> ();
        public TrainingSelectViewModel(){
            CreateModel(ClassCatalog.MODEL_CATALOG[ClassName]);
            Initialize();
        }
        async void CreateModel(string className){
            InstanceResponse res = await Messenger.InstanceRequest(new InstanceRequest(className,this));
            Model = (Whispered.Model.ITrainingSelectModel)res.GetRequestObject(this);
        }
        /// <summary>
        /// モデルのパラメータを読み込み直してViewを更新する
        /// </summary>
        public void Reset(){
            Model.Reset();
            Initialize();
        }
        /// <summary>
        /// モデルのパラメータを使ってViewに反映する
        /// </summary>
        private void Initialize(){
            // Old subscriptions are disposed before subscribing again, so repeated Reset calls do
            // not add another ChangeFigureMotion handler each time.
            disposable.ForEach(a=>a.Dispose());
            disposable.Clear();
            FigureModelName.Value = Model.FigureModelName;
            FigureXScale.Value = Model.Figure.FigureXScale;
            FigureYScale.Value = Model.Figure.FigureYScale;
            FigureZScale.Value = Model.Figure.FigureZScale;
            FigurePositionX.Value = Model.Figure.X;
            FigurePositionY.Value = Model.Figure.Y;
            FigurePositionZ.Value = Model.Figure.Z;

            FigureMotion.Value = "";
            // ObserveEveryValueChanged polls each frame and fires only on change; SetMotion sends
            // the request for the same trigger set again.
            disposable.Add(FigureMotion.ObserveEveryValueChanged(a=>a.Value).Subscribe(ChangeFigureMotion));
        }
        /// <summary>
        /// ボタンが押された時に呼ばれる。設定されたキャラクターを動かす
        /// </summary>
        /// <param name="motionTrigger"></param>
        public void SetMotion(string motionTrigger){
            // The same trigger again is no change, so its motion request is sent here.
            if(FigureMotion.Value == motionTrigger) ChangeFigureMotion(motionTrigger);
            // Calling SetMotion("a") twice sends the first request when the poll sees the change
            // on a later frame, and the second right away through the equality check above.
            FigureMotion.Value = motionTrigger;
        }

        /// <summary>
        /// When the object is collected, its subscriptions are disposed here as well.
        /// </summary>
        ~TrainingSelectViewModel(){
            disposable.ForEach(a=>a.Dispose());
        }
        void ChangeFigureMotion(string motionName){
            // The request carries the current FigureModelName, so the motion goes to the figure
            // that Initialize last set.
            Messenger.Publish(new FigureMotionChangeRequest(FigureModelName.Value,motionName,this));
        }
    }
}
