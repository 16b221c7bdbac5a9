/*
 * Describes how a figure is placed and animated: its file name, per-axis scale, X/Y/Z position and
 * a motion name. The constructor passes a JSON node to the inherited Load, and anything left unset
 * keeps its default: scale 1, position 0 or an empty string. TopModel and TrainingSelectModel
 * create it through SetFigureFromFile.
 */
using SimpleJSON;
using Whispered.Pattern;
using UnityEngine;

namespace Whispered.Model.Master.Setting
{
    [System.Serializable]
    public class FigureInfo : AbstractModel
    {
        [SerializeField]
        public string FigureFilename{ get; private set; } = ""; 

        [SerializeField]
        public float FigureXScale { get; private set; } = 1.0f;    
        [SerializeField]
        public float FigureYScale { get; private set; } = 1.0f;    
        [SerializeField]
        public float FigureZScale { get; private set; } = 1.0f; 

        [SerializeField]
        public float X { get; private set; } = 0.0f;    
        [SerializeField]
        public float Y { get; private set; } = 0.0f;    
        [SerializeField]
        public float Z { get; private set; } = 0.0f; 

        [SerializeField]   
        public string Motion { get; private set; } = ""; 

        public FigureInfo(JSONNode json) {
            Load(json);
        }
    }
}
