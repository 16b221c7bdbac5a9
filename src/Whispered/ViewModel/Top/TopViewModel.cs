/*
 * Mirrors top screen model data into reactive properties for a view and turns motion changes into
 * messages. The constructor starts an asynchronous request for the TopModel and then runs
 * Initialize, which copies background, model name, scale and position from the model and
 * subscribes to FigureMotion. Each change of FigureMotion publishes a FigureMotionChangeRequest
 * naming the current figure model. Reset resets the model and repeats Initialize.
 */
using System;
using System.Collections.Generic;
using Pelraro.Messaging;
using Pelraro.Messaging.Request;
using UniRx;
using UnityEngine;
using Whispered.Model;
using Whispered.Pattern;

namespace Whispered.ViewModel.Top
{
    public class TopViewModel : ITopViewModel
    {
        public ReactiveProperty<string> BackgroundFilename{ get; private set; } = new ReactiveProperty<string>();          
        
        public ReactiveProperty<string> FigureModelName{ get; private set; } = new ReactiveProperty<string>();
        
        public ReactiveProperty<string> FigureMotion{ get; private set; } = new ReactiveProperty<string>(); 
        
        public ReactiveProperty<float> FigureXScale { get; private set; } = new ReactiveProperty<float>();    
        public ReactiveProperty<float> FigureYScale { get; private set; } = new ReactiveProperty<float>();    
        public ReactiveProperty<float> FigureZScale { get; private set; } = new ReactiveProperty<float>(); 
        
        public ReactiveProperty<float> FigurePositionX { get; private set; } = new ReactiveProperty<float>();    
        public ReactiveProperty<float> FigurePositionY { get; private set; } = new ReactiveProperty<float>();    
        public ReactiveProperty<float> FigurePositionZ { get; private set; } = new ReactiveProperty<float>(); 

        private ITopModel Model { get; set; } = null;

        private ClassCatalog.MODEL ClassName { get; } = ClassCatalog.MODEL.TopModel;

        /// <summary>
        /// Holds the FigureMotion subscription so that Initialize and the finalizer can dispose it.
        /// </summary>
        private List<IDisposable> disposable = new List<IDisposable>();

        public TopViewModel() {
            CreateModel(ClassCatalog.MODEL_CATALOG[ClassName]);
            Initialize();
        }

        private async void CreateModel(string className) {
            var response = await Messenger.InstanceRequest(new InstanceRequest(className, this));
            Model = (ITopModel)response.GetRequestObject(this);
        }
        
        public void Reset()
        {
            Model.Reset();
            Initialize();
        }
        /// <summary>
        /// Reads Model and Model.Figure without null checks, so both must be set when this runs.
        /// </summary>
        private void Initialize()
        {
            // Disposing and clearing first keeps only one FigureMotion subscription alive after
            // repeated Reset calls; otherwise each call would add another, and one motion change
            // would publish once per subscription.
            disposable.ForEach(a => a.Dispose());
            disposable.Clear();
            BackgroundFilename.Value = Model.FigureBackgroundFilename;
            FigureModelName.Value = Model.FigureModelName;
            FigureXScale.Value = Model.Figure.FigureXScale;
            FigureYScale.Value = Model.Figure.FigureYScale;
            FigureZScale.Value = Model.Figure.FigureZScale;
            FigurePositionX.Value = Model.Figure.X;
            FigurePositionY.Value = Model.Figure.Y;
            FigurePositionZ.Value = Model.Figure.Z;

            disposable.Add(FigureMotion.ObserveEveryValueChanged(a => a.Value).Subscribe(ChangeFigureMotion));
        }

        /// <summary>
        /// Setting the same trigger again makes no change, so its request is sent here.
        /// </summary>
        public void SetMotion(string motionTrigger){
            // Example: with FigureMotion at "Idle", SetMotion("Idle") publishes here and the
            // assignment changes nothing. SetMotion("Walk") skips this line, and the changed value
            // makes the subscription publish, so each call publishes once.
            if(FigureMotion.Value == motionTrigger) ChangeFigureMotion(motionTrigger);
            FigureMotion.Value = motionTrigger;
        }
        private void ChangeFigureMotion(string motionName)
        {
            Messenger.Publish(
                new FigureMotionChangeRequest(FigureModelName.Value, motionName, this)
            );
        }
        ~TopViewModel() {
            disposable.ForEach(a => a.Dispose());
        }
    }
}
