/*
 * Singleton that keeps a queue of the next six turns, each picked at random with odds weighted by
 * agility. Initialize must run after BattleCharacterHolder has both characters, and it refills the
 * queue from empty. GetNextTurn removes the head and appends a new turn, so the queue stays at
 * six. Each new turn looks at the tail of the queue: a character on a streak there has its agility
 * divided by the streak length plus one, so repeated turns grow less likely.
 */
using System.Runtime.InteropServices.ComTypes;
using JetBrains.Annotations;
using UnityEngine;
using UniRx;
using Whispered.Model;
using Whispered.Battle;

using System;
using System.Threading.Tasks;


namespace Whispered.Battle
{
    public class TurnGenerator
    {
        public  BattleCharacter Me { get; private set; } 
        public  BattleCharacter Enemy { get; private set; }
        public  bool IsStandBy {get; private set;} = false;

        public  ReactiveCollection<Turn> Turns { get; } = new ReactiveCollection<Turn>();
        //来るターンの数
        private int MaxTurnView = 6;

        public static TurnGenerator Instance { get; } = new TurnGenerator();
        private TurnGenerator () 
        {

        }

        /// <summary>
        /// 初期化
        /// </summary>
        /// <returns></returns>
        public async System.Threading.Tasks.Task Initialize(){
            Me =  BattleCharacterHolder.Instance.Me;
            Enemy =  BattleCharacterHolder.Instance.Enemy;
            // Initialize contains no await, so the queue is already full when the returned task
            // completes.
            IsStandBy = false;
            //次数だけ生成
            Turns.Clear();
            for(int i = 0; i < MaxTurnView; i++){
                Turns.Add(GenerateNewTurn());
            }
            IsStandBy = true;
        }

        /// <summary>
        /// 次の順のキャラクターを決める
        /// 次数の更新
        /// </summary>
        /// <returns></returns>
        public Turn GetNextTurn(){
            Turn nextTurn = Turns[0];
            Turns.RemoveAt(0);
            Turns.Add(GenerateNewTurn());
            return nextTurn;
        }

        /// <summary>
        /// 次の順のキャラクターを作る
        /// </summary>
        /// <returns>次の順キャラクター</returns>
        private Turn GenerateNewTurn(){
            //AGIを修正してでスケールを行う
            float MyScaledAgi = CorrectionAgility(Me);
            float EnemyScaledAgi = CorrectionAgility(Enemy);
            //それぞれの割合をスケール後のAGIで計算する
            float MyChance = MyScaledAgi/(MyScaledAgi+EnemyScaledAgi);
            float EnemyChance = EnemyScaledAgi/(MyScaledAgi+EnemyScaledAgi);

            //ランダムを0~1で発生させてキャラクターを決める
            float rand = UnityEngine.Random.value;
            // The larger share wins when rand falls below it; since both shares sum to 1, each
            // branch gives each side its own share. With agility 150 against 50 the shares are
            // 0.75 and 0.25, so rand below 0.75 gives Me. With equal shares the else branch gives
            // Me below 0.5. With both agilities 0 the shares are NaN, every comparison is false,
            // and Enemy is always chosen.
            if(MyChance < EnemyChance)
            {
                if(rand < EnemyChance){
                    return new Turn(Enemy);
                }else return new Turn(Me);
            }else{
                if(rand < MyChance){
                    return new Turn(Me);
                }else return new Turn(Enemy);
            }
        }
        /// <summary>
        /// 次順が現れなくなるキャラクターの能力値を減衰さていく
        /// 同一キャラから連続して回数が多いほど次順に出る確率は低くなる
        /// </summary>
        /// <param name="character">対象のキャラクター</param>
        /// <returns>修正後のAGI</returns>
        private float CorrectionAgility(BattleCharacter character){
            float baseAgi = character.Agility;
            // The count starts at 1, so with no streak the agility is unchanged. If the queue ends
            // Enemy, Me, Me, then Me's count is 3 and agility 120 becomes 40, while Enemy's count
            // stays 1 because the last entry is not Enemy; characters are compared by reference.
            int edgeCount = 1;
            for(int i = Turns.Count ; i>0 ; i-- ){
                if(character == Turns[i-1].moveCharacter){
                    edgeCount++;
                }else{break;}
            }
            return baseAgi/edgeCount;
        }

        /// <summary>
        /// 終了時によぶ廃棄処理
        /// </summary>
        public void DestroyBattle(){
            // Only the queue and the ready flag are reset; Me and Enemy keep their references
            // until the next Initialize.
            Turns.Clear();
            IsStandBy = false;
        }
    }
}
