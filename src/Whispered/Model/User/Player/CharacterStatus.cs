/*
 * Presents the player's character as getter-only tagged properties read live from the shared
 * UserData model, except CharacterFilename, which is fixed to "player".
 */
using UnityEngine;
using SimpleJSON;

namespace Whispered.Model.User.Player
{
    public class CharacterStatus : AbstractModel, ICharacterStatus
    {
        UserData userData = ModelManager.Instance.UserData;
        /// <summary>
        /// This runs on first use of CharacterStatus. Because FilePath is a single static shared by
        /// every AbstractModel subclass, it sets the parameterless Load and SaveForFile path for
        /// all of them.
        /// </summary>
        static CharacterStatus()
        {
            CharacterStatus.FilePath = "CharacterStatus";
        }

        [SerializeField]
        public int Strength { get { return userData.Attack; } }

        [SerializeField]
        public int Agility { get { return userData.Agility; } }

        [SerializeField]
        public int HP { get { return userData.HP; } }

        [SerializeField]
        public int Defence { get { return userData.Defence; } }

        [SerializeField]
        public string Name { get { return userData.Name; } }
        [SerializeField]
        public string CharacterFilename { get { return "player"; } }
        [SerializeField]
        public int BodyTypeId { get { return userData.CharacterType; } }
        [SerializeField]
        public int VoiceTypeId { get { return userData.VoiceType; } }
        [SerializeField]
        public int GenderIdentity { get { return userData.GenderIdentity; } }
    }

}
