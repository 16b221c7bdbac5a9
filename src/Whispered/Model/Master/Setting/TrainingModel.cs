/*
 * A training model whose constructor does nothing, so unlike its neighbours it calls no Load.
 */
using Pelraro.File;
using UnityEngine;
using Whispered.Model.Master.Training;

namespace Whispered.Model.Master.Setting
{
    public class TrainingModel : AbstractModel, ITrainingModel
    {        
        public TrainingModel() {

        }
    }
}
