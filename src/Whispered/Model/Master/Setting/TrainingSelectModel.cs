/*
 * Holds the training selection screen's figure and figure model name. The constructor calls Load
 * with the class name. Figure has no initializer, so it stays null until SetFigureFromFile
 * replaces it with one built from a JSON node.
 */
using Pelraro.File;
using UnityEngine;
using SimpleJSON;

namespace Whispered.Model.Master.Setting
{
    public class TrainingSelectModel : AbstractModel, ITrainingSelectModel
    {
        static TrainingSelectModel()
        {
            // Sets the shared FilePath; the constructor names its file itself.
            FilePath = "TrainingSelectModel";
        }

        [SerializeField]
        public FigureInfo Figure { get; private set; }

        [SerializeField]
        public string FigureModelName { get; private set; }

        public void SetFigureFromFile(JSONNode node) {
            Figure = new FigureInfo(node);
        }

        public TrainingSelectModel() {
            Load("TrainingSelectModel");
        }
    }
}
