/*
 * Read-only character status: combat stats, the name and model file, plus numeric ids for body
 * type, voice type and gender identity, with Reset inherited from IModel.
 */
using UnityEngine;

namespace Whispered.Model
{
    /// <summary>
    /// キャラクターステータスのモデルのインターフェース
    /// </summary>
    public interface ICharacterStatus : IModel
    {
        [SerializeField] int Strength { get; }
        [SerializeField] int Agility { get; }
        [SerializeField] int HP { get; }
        [SerializeField] int Defence { get; }
        [SerializeField] string Name { get; }
        [SerializeField] string CharacterFilename { get; }

        int BodyTypeId { get; }
        int VoiceTypeId { get; }
        int GenderIdentity { get; }
    }
}
