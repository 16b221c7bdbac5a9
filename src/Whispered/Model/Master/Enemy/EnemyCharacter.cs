/*
 * Holds an enemy's combat stats, level, body and voice type IDs, a self-recognized gender number,
 * a name and a character filename, which outside code can read but not set. The constructor passes
 * its filename to the inherited Load, and Reset has an empty body.
 */
using UnityEngine;
using System;
using Whispered.Pattern;
using Pelraro.File;

namespace Whispered.Model.Master.Enemy
{
    /// <summary>
    /// 敵キャラクターを表すクラス。<br/>
    /// new()して初期化すると、指定したファイルから敵キャラクターの
    /// ステータスを読み込んで初期化する。
    /// </summary>
    [Serializable]
    public class EnemyCharacter : AbstractModel, ICharacterStatus
    {
        [SerializeField]
        public int Strength { get; private set; }
        [SerializeField]
        public int Agility { get; private set; }
        [SerializeField]
        public int HP { get; private set; }
        [SerializeField]
        public int Defence { get; private set; }
        [SerializeField]
        public int Level { get; private set; }
        [SerializeField]
        public int BodyTypeId { get; private set; } = 1;
        [SerializeField]
        public int VoiceTypeId { get; private set; } = 1;
        public int GenderIdentity { get; private set; } = 0; // 自分の性別を何番と本人が認識しているか


        [SerializeField]
        public string Name { get; private set; }
        [SerializeField]
        public string CharacterFilename { get; private set; }

        /// <summary>
        /// Load runs inside the constructor, so any values it assigns are in place before the
        /// caller gets the object.
        /// </summary>
        public EnemyCharacter(string filename) {
            Load(filename);
        }

        public void Reset() {

        }
    }
}
