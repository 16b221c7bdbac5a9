/*
 * Each time the object is enabled, waits until a view model is assigned from outside, then sets
 * the touch counter to run from 0 to that view model's CountPerSet.
 */
using UnityEngine;
using Whispered.Model;
using Whispered.Model.User.Training;
using Whispered.ViewModel.Training;
using Pelraro.Counter;
using Cysharp.Threading.Tasks;
using Whispered.View.Training;

namespace Whispered.View.Training
{
    public class TouchDetectionSettingSetter : MonoBehaviour, ITrainingSettingSetter
    {
        [SerializeField]
        TouchCounter touchCounter;
        public ITrainingViewModel ViewModel {get;set;}
        private async void OnEnable()
        {
            await UniTask.WaitUntil(() => ViewModel != null);
            touchCounter.InitializeCount = 0;
            touchCounter.EndCount = ViewModel.CountPerSet;
        }
    }
}
