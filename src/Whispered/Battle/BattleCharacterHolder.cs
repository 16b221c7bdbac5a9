/*
 * Singleton that holds the player's and the opponent's BattleCharacter. Each setter asks the
 * messenger to instantiate a model listed in ClassCatalog, casts the returned object to
 * ICharacterStatus and wraps it. The setters are async void, so callers cannot await them, and Me
 * or Enemy keep their previous value, null at first, until the request completes.
 */
using UnityEngine;
using Whispered.Model;

namespace Whispered.Battle
{
    public class BattleCharacterHolder
    {
        
        public  BattleCharacter Me { get; private set; } 
        public  BattleCharacter Enemy { get; private set; }
        public static BattleCharacterHolder Instance { get; } = new BattleCharacterHolder();

        /// <summary>
        /// 対戦相手を設定する
        /// </summary>
        /// <param name="filename">対戦相手ファイルネーム</param>
        public async void SetEnemy(string filename)
        {
            // The enemy filename goes to the instantiation request as an extra argument, and the
            // model type comes from the catalog entry for enemies.
            var res = await Pelraro.Messaging.Messenger.InstanceRequest(new Pelraro.Messaging.Request.InstanceRequest(ClassCatalog.MODEL_CATALOG[ClassCatalog.MODEL.EnemyCharacter],this,filename));
            var enemy = (Whispered.Model.ICharacterStatus)res.GetRequestObject(this);
            Enemy = new BattleCharacter(enemy);
        }
        /// <summary>
        /// 自分のキャラクターを設定する
        /// </summary>
        public async void SetMyCharacter()
        {
            var res = await Pelraro.Messaging.Messenger.InstanceRequest(new Pelraro.Messaging.Request.InstanceRequest(ClassCatalog.MODEL_CATALOG[ClassCatalog.MODEL.CharacterStatus],this));
            var me = (Whispered.Model.ICharacterStatus)res.GetRequestObject(this);
            Me = new BattleCharacter(me);
        }

    }
}
