/*
 * Implemented by components under a counter object; TrainingController gives each of them its
 * training view model before activating that object.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using DG.Tweening;
using Whispered.ViewModel.Training;
using Pelraro;
using Pelraro.Sound;
using Pelraro.Messaging.Request;
using Pelraro.Messaging.Response;
using Pelraro.Resource;

namespace Whispered.View.Training
{
    public interface ITrainingSettingSetter
    {
        ITrainingViewModel ViewModel { get; set; }

    }
}
