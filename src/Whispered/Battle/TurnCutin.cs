/*
 * Coroutine for the turn cut-in: it shows the root and only the banner for the acting side, plays
 * the "TurnCutin" state, then yields once per frame until SetEndAnimation sets the flag, and hides
 * the root again.
 */
using System.Collections;
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using DG.Tweening;

namespace Whispered.Battle
{

    public class TurnCutin : MonoBehaviour
    {
        [SerializeField]
        private Animator Animator;
        [SerializeField]
        private  GameObject MyTurn;
        [SerializeField]
        private  GameObject EnemyTurn;
        [SerializeField]
        private GameObject Root;
        //アニメーションが終了したかどうか
        private bool IsEndAnimation = false;
        public IEnumerator PlayAnimation(BattleCharacter character){
            Root.gameObject.SetActive(true);
            if(character.IsPlayerble){
                MyTurn.gameObject.SetActive(true);
                EnemyTurn.gameObject.SetActive(false);
            }else{
                MyTurn.gameObject.SetActive(false);
                EnemyTurn.gameObject.SetActive(true);
            }
            Animator.Play("TurnCutin");
            //アニメーションが終了するまで待つ
            IsEndAnimation = false;
            while(!IsEndAnimation){
                yield return null;
            }
            IsEndAnimation = false;
            Root.gameObject.SetActive(false);
        }
        /// <summary>
        /// PlayAnimation waits on this call; if it never comes, the coroutine never finishes.
        /// </summary>
        public void SetEndAnimation(){
            IsEndAnimation = true;
        }
    }
}
