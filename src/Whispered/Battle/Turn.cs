/*
 * Holds the character that acts in one queued turn; TurnGenerator fills its queue with these.
 */
using UniRx;
using UnityEngine;

namespace Whispered.Battle
{
    public class Turn
    {
        public BattleCharacter moveCharacter { get; private set; }
        public Turn(BattleCharacter character){
            moveCharacter = character;
        }
    }
}
