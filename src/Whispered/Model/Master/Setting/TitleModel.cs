using Pelraro.File;
using UnityEngine;
using Whispered.Pattern;

namespace Whispered.Model.Master.Setting
{
    [System.Serializable]
    public class TitleModel : AbstractModel, ITitleModel
    {
        /// <summary>
        /// Sets the shared FilePath, which another model's static constructor may change later,
        /// so the constructor names its file itself.
        /// </summary>
        static TitleModel()
        {
            FilePath = "TitleModel";
        }

        /// <summary>
        /// Checks on every read whether a user data file exists, so the answer is not cached.
        /// </summary>
        public bool IsExistUserData => FileManager.Exists(new FilePath(Constants.USER_DATA_FILE));

        [SerializeField]
        public string BackgroundFilename { get; private set; } = ""; 

        [SerializeField]
        public string LogoFilename { get; private set; } = "";          
        

        public TitleModel() {
            Load("TitleModel");
        }
    }
}
