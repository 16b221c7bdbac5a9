/*
 * Plays a list of BattleEvents strictly in order: each event's coroutine finishes before the next
 * one starts, and the list is cleared afterwards. It also offers the helpers the events use: the
 * turn cut-in, effect spawning with a timed destroy, and damage popups sent to the renderer of the
 * character that was hit.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Whispered.Battle.Event
{
    public class EventExecuter : SingletonMonoBehaviour<EventExecuter>
    {

        /// <summary>
        /// Fixed world positions for effects. The player's character sits lower than the enemy, and
        /// both share the same depth.
        /// </summary>
        static readonly Vector3 ENEMY_CENTER = new Vector3(0.0f, 200, -1500.0f);

        static readonly Vector3 MYCHARACTER_CENTER = new Vector3(0.0f, -150, -1500.0f);

        [SerializeField]
        BattleCharacterRender MyCharacter;

        [SerializeField]
        BattleCharacterRender EnemyCharacter;

        [SerializeField]
        TurnCutin TurnCutin;

        #region Action Public Methods

        /// <summary>
        /// Unity runs a yielded IEnumerator as a nested coroutine, so this waits for each event in
        /// turn. The list must not change while it plays, because foreach is still enumerating it.
        /// </summary>
        public IEnumerator ExecuteEvent(List<BattleEvent> eventList)
        {
            foreach (var ev in eventList)
            {
                yield return ev.Execute();
            }

            // Clearing here empties the EventList that BattleManager shares, so the next turn
            // starts fresh.
            eventList.Clear();
        }

        public IEnumerator PopupTurnSprite(BattleCharacter character)
        {
            yield return this.TurnCutin.PlayAnimation(character);
        }

        public void PlayEffect(BattleCharacter character, GameObject effect, bool isDistance)
        {
            Vector3 effectPos = CalcEffectPosition(character, isDistance);
            GameObject obj = GameObject.Instantiate(effect, effectPos, Quaternion.identity);
            // Each spawned effect is destroyed 10 seconds later, however long its own animation
            // runs.
            StartCoroutine(this.AutoDestory(10f, obj));
        }

        IEnumerator AutoDestory(float waitSec, GameObject destroyObject)
        {
            yield return new WaitForSeconds(waitSec);
            Destroy(destroyObject);
        }

        
        /// <summary>
        /// isDistance picks the opposing side's center. For example, a player attacker with true
        /// gets ENEMY_CENTER, and with false gets MYCHARACTER_CENTER.
        /// </summary>
        Vector3 CalcEffectPosition(BattleCharacter character, bool isDistance)
        {
            if(character.IsPlayerble)
            {
                if(isDistance)
                {
                    return ENEMY_CENTER;
                }
                else
                {
                    return MYCHARACTER_CENTER;
                }
            }
            else
            {
                if(isDistance)
                {
                    return MYCHARACTER_CENTER;
                }
                else
                {
                    return ENEMY_CENTER;
                }
            }
        }

        public IEnumerator PopUpDamageValue(int damage, BattleCharacter target)
        {
            // The popup goes to the renderer on the target's side.
            var render = target.IsPlayerble ? MyCharacter : EnemyCharacter;
            yield return render.PopUpDamageText(damage);
        }

        #endregion
    }
}
