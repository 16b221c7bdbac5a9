/*
 * Holds top screen data: a figure description, the figure's model name and a background file name.
 * The instance constructor calls Load with "TopModel". Figure stays null until SetFigureFromFile
 * builds it from a JSON node, and TopViewModel copies these values into reactive properties.
 */
using Pelraro.Messaging;
using Pelraro.Messaging.Request;
using SimpleJSON;
using Whispered.Pattern;
using UnityEngine;

namespace Whispered.Model.Master.Setting
{
    [System.Serializable]
    public class TopModel : AbstractModel, ITopModel
    {
        static TopModel()
        {
            // Sets the shared FilePath; the constructor names its file itself.
            FilePath = "TopModel";
        }

        public void SetFigureFromFile(JSONNode node) {
            Figure = new FigureInfo(node);
        }

        [SerializeField] 
        public FigureInfo Figure{ get; private set; } = null; 

        [SerializeField]
        public string FigureModelName{ get; private set; } = ""; 

        [SerializeField]
        public string FigureBackgroundFilename { get; private set; } = ""; 

        public TopModel() {
            Load("TopModel");
        }
    }
}
