/*
 * Shows the user's four stats together with the growth gained in training. Start writes the base
 * values, then subscribes to the four growth values of TrainingCharacterGrowth. Any change redraws
 * all four texts through SetText, which caps each stat at its limit and colours it red when there
 * is a gain.
 */
using UnityEngine;
using TMPro;
using System.Text;
using UniRx;
using Whispered.ViewModel;

namespace Whispered.View.Training
{
    public class TrainingGrowthSetter : MonoBehaviour
    {
        [SerializeField]
        [Tooltip("ビューモデルクラス")]
        private ClassCatalog.VIEWMODEL ViewModelClassName;
        [SerializeField]
        private TextMeshProUGUI AttackText;
        [SerializeField]
        private TextMeshProUGUI DefenceText;
        [SerializeField]
        private TextMeshProUGUI HPText;
        [SerializeField]
        private TextMeshProUGUI AgilityText;

        private void Start()
        {
            AttackText.text = Model.ModelManager.Instance.UserData.Attack.ToString();
            DefenceText.text = Model.ModelManager.Instance.UserData.Defence.ToString();
            HPText.text = Model.ModelManager.Instance.UserData.HP.ToString();
            AgilityText.text = Model.ModelManager.Instance.UserData.Agility.ToString();

            // ObserveEveryValueChanged checks the value every frame and emits when it differs;
            // AddTo ends the subscription when this object is destroyed.
            TrainingCharacterGrowth.Instance.ReactiveAtkGrowth.ObserveEveryValueChanged(a=>(object)a.Value).Subscribe(SetStatues).AddTo(this);
            TrainingCharacterGrowth.Instance.ReactiveHPGrowth.ObserveEveryValueChanged(a=>(object)a.Value).Subscribe(SetStatues).AddTo(this);
            TrainingCharacterGrowth.Instance.ReactiveDefenceGrowth.ObserveEveryValueChanged(a=>(object)a.Value).Subscribe(SetStatues).AddTo(this);
            TrainingCharacterGrowth.Instance.ReactiveAgilityGrowth.ObserveEveryValueChanged(a=>(object)a.Value).Subscribe(SetStatues).AddTo(this);
        }

        /// <summary>
        /// The emitted value is ignored; every call re-reads all four growths, so one change
        /// refreshes the whole panel.
        /// </summary>
        private void SetStatues(object value)
        {
            int atkGrowth = TrainingCharacterGrowth.Instance.AtkGrowth;
            int defenceGrowth = TrainingCharacterGrowth.Instance.DefenceGrowth;
            int agilityGrowth = TrainingCharacterGrowth.Instance.AgilityGrowth;
            int hpGrowth = TrainingCharacterGrowth.Instance.HPGrowth;

            SetText(AttackText,Model.ModelManager.Instance.UserData.Attack, atkGrowth,9999);
            SetText(DefenceText,Model.ModelManager.Instance.UserData.Defence,defenceGrowth,9999);
            // HP has a limit of 99999, the other three stats 9999.
            SetText(HPText, Model.ModelManager.Instance.UserData.HP, hpGrowth,99999);
            SetText(AgilityText,Model.ModelManager.Instance.UserData.Agility,agilityGrowth,9999);
        }

        /// <summary>
        /// At or above the limit, only the stat is shown, in white. Otherwise the sum is clamped to
        /// the limit, and a positive increase adds a second line with the part actually gained:
        /// stat 9990, increase 20, limit 9999 gives a red "9999" followed by "(+9)".
        /// </summary>
        private void SetText(TextMeshProUGUI textArea,int userStatus,int increase,int limit)
        {
            StringBuilder sb = new StringBuilder();
            if(userStatus>=limit)
            {
                sb.Append(userStatus);
                textArea.color = Color.white;
            }
            else
            {
                if (increase > 0)
                {
                    textArea.color = Color.red;
                }
                else
                {
                    // A zero or negative increase stays white and shows the sum without a second
                    // line.
                    textArea.color = Color.white;
                }

                int value=userStatus + increase >= limit ? limit : userStatus + increase;
                sb.Append(value);
                if (increase > 0)
                {
                    int realIncrease=increase;
                    if (userStatus + increase >= limit)
                    {
                        realIncrease = limit - userStatus;
                    }
                    sb.AppendLine();
                    sb.AppendFormat("(+{0})",realIncrease);
                }
            }

            textArea.text = sb.ToString();
        }
    }
}
