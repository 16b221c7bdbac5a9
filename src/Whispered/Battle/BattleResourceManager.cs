/*
 * Singleton that loads and caches the sprites and attack effect prefabs for the two characters in
 * BattleCharacterHolder. Initialize must run after both characters are set; it awaits each load in
 * turn and sets IsStandBy to true only after all six have finished. The getters pick the cached
 * asset by the character's IsPlayerble flag, not by which object is passed.
 */
using UnityEngine;
using System.Threading.Tasks;
using Pelraro.Resource;

namespace Whispered.Battle
{
    public class BattleResourceManager
    {
        public  BattleCharacter Me { get; private set; } 
        public  BattleCharacter Enemy { get; private set; } 
        public  bool IsStandBy {get; private set;} = false;
        public  Sprite MyIcon { get; private set; } 
        public  Sprite EnemyIcon { get; private set; } 
        public  Sprite MyFg { get; private set; } 
        public  Sprite EnemyFg { get; private set; }
        public  GameObject MyAttackEffect { get; private set; } 
        public  GameObject EnemyAttackEffect { get; private set; } 

        public static BattleResourceManager Instance { get; } = new BattleResourceManager();
        private BattleResourceManager () 
        {

        }
        public async Task Initialize(){
            Me =  BattleCharacterHolder.Instance.Me;
            Enemy =  BattleCharacterHolder.Instance.Enemy;
            IsStandBy = false;
            MyIcon = await ResourceLoader.Load<Sprite>(Me.CharacterIcon);
            EnemyIcon = await ResourceLoader.Load<Sprite>(Enemy.CharacterIcon);
            // The foreground key is the filename followed by the body type id, the same as the
            // icon key without its "icon_" prefix.
            MyFg = await ResourceLoader.Load<Sprite>(Me.CharacterFilename+Me.CharacterStatus.BodyTypeId);
            EnemyFg = await ResourceLoader.Load<Sprite>(Enemy.CharacterFilename+Enemy.CharacterStatus.BodyTypeId);
            MyAttackEffect = await ResourceLoader.Load<GameObject>(Me.CharacterAttackEffect);
            EnemyAttackEffect = await ResourceLoader.Load<GameObject>(Enemy.CharacterAttackEffect);
            IsStandBy = true;
        }

        /// <summary>
        /// Any non-playable character gets EnemyIcon; both stay null until Initialize has loaded
        /// them.
        /// </summary>
        public Sprite GetCharacterIcon(BattleCharacter character){
            if(character.IsPlayerble){
                return MyIcon;
            }else return EnemyIcon;
        }

        public Sprite GetCharacterFg(BattleCharacter character){
            if(character.IsPlayerble){
                return MyFg;
            }else return EnemyFg;
        }
    }
}
