using System;
using UnityEngine;
using UniRx;
using Cysharp.Threading.Tasks;

namespace Whispered.Battle
{
    public class WaitTurnCharacterList : MonoBehaviour
    {
        /// <summary>
        /// Shows the next six turns, or as many as Turns holds.
        /// </summary>
        [SerializeField]
        TurnCharacter[] CharacterList = new TurnCharacter[6];

        private async void OnEnable()
        {
            await UniTask.WaitUntil(() => TurnGenerator.Instance.IsStandBy);
            this.DrawIcons();
            // The icons are redrawn whenever a turn is added to the queue.
            TurnGenerator.Instance.Turns.ObserveAdd()
                .TakeUntilDisable(this)
                .Subscribe(this.DrawIcons)
                .AddTo(this);
        }

        private void DrawIcons(CollectionAddEvent<Turn> addEvent)
        {
            this.DrawIcons();
        }

        private void DrawIcons()
        {
            // While TurnGenerator refills the queue, only the turns already in it are drawn.
            for (int i = 0; i < CharacterList.Length && i < TurnGenerator.Instance.Turns.Count; i++)
            {
                CharacterList[i].SetImage(BattleResourceManager.Instance.GetCharacterIcon(TurnGenerator.Instance.Turns[i].moveCharacter));
            }
        }
    }
}
