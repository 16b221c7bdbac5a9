/*
 * Serves title screen values from a TitleModel fetched through the messenger. CreateModel is async
 * void, so the constructor returns before Model is assigned; until then the getters fall back to
 * empty strings and false.
 */
using Whispered.Model;
using UnityEngine;
using Pelraro.Messaging;
using Pelraro.Messaging.Request;
using Whispered.Pattern;
using Pelraro.Messaging.Response;
using Pelraro.File;

namespace Whispered.ViewModel.Title{
    public class TitleViewModel : ITitleViewModel
    {
        private ITitleModel Model { get; set; } = null;

        private ClassCatalog.MODEL ClassName { get; } = ClassCatalog.MODEL.TitleModel;

        public TitleViewModel() {
            CreateModel(ClassCatalog.MODEL_CATALOG[ClassName]);
        }

        private async void CreateModel(string className) {
            var response = await Messenger.InstanceRequest(new InstanceRequest(className, this));
            Model = (ITitleModel)response.GetRequestObject(this);
        }

        public string BackgroundFilename => (Model != null) ? Model.BackgroundFilename : "";

        public string LogoFilename => (Model != null) ? Model.LogoFilename : "";

        public bool IsExistUserData => (Model != null) ? Model.IsExistUserData : false;
        
        /// <summary>
        /// Unlike the getters, this calls Model without a null check, so the model must already
        /// have arrived.
        /// </summary>
        public void Reset()
        {
            Model.Reset();
        }
    }
}
