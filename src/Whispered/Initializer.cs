/*
 * Sets up the game at startup. A static hook runs once before the first scene loads: it configures
 * the engine, loads the managers and creates persistent prefabs. The component's Start then runs a
 * coroutine that, in order, copies master data into persistent storage, queries the asset download
 * size, waits for terms-of-service acceptance and publishes a scene move. The accept button
 * reaches that coroutine through the AcceptTermOfService flag.
 */
using UnityEngine;
using UnityEngine.AddressableAssets;
using System.Collections;
using Pelraro.Sound;
using Pelraro.Resource;
using Pelraro.File;
using Pelraro.Messaging;
using Pelraro.Messaging.Request;
using Pelraro;
using Whispered.Model;
using Whispered.ViewModel;
using UniRx;
using Cysharp.Threading.Tasks;

namespace Whispered {
    public class Initializer : MonoBehaviour {
        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
        static void Initialize(){
            Application.targetFrameRate = 30;
            Input.multiTouchEnabled = false;
            // Turns off Unity's default logger, so Debug.Log calls elsewhere, such as the one in
            // Messenger, print nothing.
            Debug.unityLogger.logEnabled = false;
            ModelManager.Load();
            ViewModelManager.Load();
            Pelraro.SceneManager.Load();

            var loadingPrefab = Instantiate(Resources.Load<GameObject>("Prefab/Loading"));
            // DontDestroyOnLoad keeps the loading and sound objects alive across scene changes.
            DontDestroyOnLoad(loadingPrefab);

            var soundManagerPrefab = Instantiate(Resources.Load<GameObject>("Prefab/SoundManager"));
            DontDestroyOnLoad(soundManagerPrefab);

            LoadingWindowManager.Instance.gameObject.SetActive(false);
        }

        void Start(){
            StartCoroutine(LoadAssetBundle());
        }

        IEnumerator LoadAssetBundle(){
            // Waits one frame before the loading steps start.
            yield return null;

            yield return LoadMasterDataList().ToCoroutine();

            yield return LoadAssets().ToCoroutine();

            // The scene move comes after this step, so a first-time player cannot leave the start
            // scene until accepting.
            yield return TermOfService();

            yield return MoveScene().ToCoroutine();
        }

        async UniTask LoadMasterDataList(){
            var masterDataList = 
                await ResourceLoader.Load<TextAsset>("MasterDataList");
            string rowMasterDataList 
                    = System.Text.Encoding.ASCII.GetString(masterDataList.bytes);
            // Split does not trim, so spaces or line breaks around the commas stay in each
            // address. Each address is also the saved file's relative path: "a,b" writes
            // persistentDataPath/a and persistentDataPath/b.
            string[] masterDataAddressList = rowMasterDataList.Split(',');
            foreach (string address in masterDataAddressList) {
                var textAsset = await ResourceLoader.Load<TextAsset>(address);
                FileManager.Save(new FilePath(address), textAsset.bytes);
            }
        }

        async UniTask LoadAssets(){
            // Only measures and logs the size of the "All" group; nothing is downloaded here.
            var size = await Addressables.GetDownloadSize("All");
            UnityEngine.Debug.LogFormat("All AssetSize : {0}", size.ToString());
        }

        async UniTask MoveScene(){
            var startSettingAsset = await ResourceLoader.Load<TextAsset>("StartSetting");
            string text = System.Text.Encoding.ASCII.GetString(startSettingAsset.bytes);
            // Moves to the title scene when the StartSetting text contains this marker phrase, and
            // to PreTitle otherwise.
            if(!text.Contains("With Horkeukamui Now On Stage!!")){
                Messenger.Publish(new SceneOperationRequest("PreTitle", SceneOperation.Move));
            }else{
                Messenger.Publish(new SceneOperationRequest(Constants.SCENE_TITLE, SceneOperation.Move));
            }
        }

        bool AcceptTermOfService = false;

        const string TERM_OF_SERVICE_ACCEPT = "Team_of_service_accept";
        [SerializeField] GameObject AcceptWindow;

        IEnumerator TermOfService(){
            // The stored flag defaults to 0, so a first run shows the window; once the player
            // accepts, 1 is stored and later runs skip this step.
            int IsAccept = PlayerPrefs.GetInt(TERM_OF_SERVICE_ACCEPT, 0);
            if(IsAccept == 0){
                AcceptWindow.SetActive(true);
                while(!AcceptTermOfService) yield return null;
                PlayerPrefs.SetInt(TERM_OF_SERVICE_ACCEPT, 1);
                AcceptWindow.SetActive(false);
            }
        }

        /// <summary>
        /// Because this is async void, no caller observes a failed load. The asset's whole text is
        /// used as the address to open.
        /// </summary>
        public async void OnClickTermOfService(){
            var URLFile = await ResourceLoader.Load<TextAsset>("TermsOfService");
            string Url = System.Text.Encoding.ASCII.GetString(URLFile.bytes);

            Application.OpenURL(Url);
        }

        public void OnClickAccept(){
            AcceptTermOfService = true;
        }

        public void OnClickNoAccept(){
            Application.Quit();
        }
    }
}
