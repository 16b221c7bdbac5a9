/*
 * Pre-training screen. Each time it is enabled, it obtains a training view model through a
 * messenger instance request and lets it load the player's settings. It then loads lecture sprites
 * named from the view model's motion and requests a start voice. A lecture window pages through
 * those sprites, showing the left and right buttons only where a further page exists.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

using UnityEngine;
using UnityEngine.UI;

using Pelraro;
using Pelraro.Messaging;
using Pelraro.Messaging.Request;
using Pelraro.Messaging.Response;
using Pelraro.Resource;
using Pelraro.Sound;

using Whispered.ViewModel.Training;


namespace Whispered.View
{
    public class PreStartWindowManager : MonoBehaviour
    {
        [SerializeField]
        [Tooltip("トレーニングのビューモデル")]
        private ClassCatalog.VIEWMODEL _ViewModelClassName;

        public ClassCatalog.VIEWMODEL ViewModelClassName
        {
            get { return this._ViewModelClassName; }
            private set { this._ViewModelClassName = value; }
        }

        [SerializeField]
        private GameObject LectureWindow;
        [SerializeField]
        private Image LectureImage;
        [SerializeField]
        private Button LectureLeft;
        [SerializeField]
        private Button LectureRight;

        /// <summary>
        /// Index into LectureSprites of the page on show; it is reset to 0 whenever the lecture
        /// window opens.
        /// </summary>
        private int NowLectureIndex { get; set; } = 0;
        private List<Sprite> LectureSprites = new List<Sprite>();

        private ITrainingViewModel ViewModel;

        public async void OnEnable()
        {
            // The view model must be loaded first because ResourceLoad reads its motion name and
            // sprite count.
            await LoadViewModel();
            await ResourceLoad();
            Messenger.Publish(SoundManagementRequest.CreateVoiceRequest("trainingStart"));
        }

        public void OnClickLecture()
        {
            // Ignores clicks while the window is already open, so the current page is kept.
            if (LectureWindow.gameObject.activeSelf) return;
            NowLectureIndex = 0;
            LectureImage.sprite = LectureSprites[NowLectureIndex];
            ButtonActivate();
            LectureWindow.gameObject.SetActive(true);
        }

        private void ButtonActivate()
        {
            // Hides the arrow at each end. With 3 sprites, index 0 shows only right, 1 shows both
            // and 2 shows only left; with one sprite both are hidden.
            if (NowLectureIndex == 0)
            {
                LectureLeft.gameObject.SetActive(false);
            }
            else
            {
                LectureLeft.gameObject.SetActive(true);
            }

            if (NowLectureIndex == LectureSprites.Count - 1)
            {
                LectureRight.gameObject.SetActive(false);
            }
            else
            {
                LectureRight.gameObject.SetActive(true);
            }
        }

        public void OnClickLeft()
        {
            NowLectureIndex--;
            LectureImage.sprite = LectureSprites[NowLectureIndex];
            ButtonActivate();
        }

        public void OnClickRight()
        {
            NowLectureIndex++;
            LectureImage.sprite = LectureSprites[NowLectureIndex];
            ButtonActivate();
        }

        public void OnClickCloseLecture()
        {
            LectureWindow.gameObject.SetActive(false);
        }

        private async Task LoadViewModel()
        {
            InstanceResponse response = await Messenger.InstanceRequest(
                new InstanceRequest(
                    ClassCatalog.VIEWMODEL_CATALOG[ViewModelClassName],
                    this
                    )
                );
            ViewModel = (ITrainingViewModel)response.GetRequestObject(this);
            await ViewModel.LoadPlayerSetting();
        }

        private async Task ResourceLoad()
        {
            string motion = this.ViewModel.TrainingMotion;

            int lectureNum = this.ViewModel.LectureSpriteNum;
            LectureSprites.Clear();
            // Requests motion + 1 up to motion + LectureSpriteNum in order. Null results are
            // dropped, so the list can be shorter than the count.
            for (int i = 1; i <= lectureNum; i++)
            {
                Sprite sprite = await ResourceLoader.Load<Sprite>(motion + i);
                if (sprite != null) LectureSprites.Add(sprite);
            }
        }
    }
}
