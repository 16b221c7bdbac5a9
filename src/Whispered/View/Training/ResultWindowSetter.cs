/*
 * Fills the result window each time it is enabled. It shows the training name with reps and sets,
 * and each stat before and after adding its growth from TrainingCharacterGrowth.
 */
using UnityEngine;
using TMPro;
using UniRx;
using Whispered.Model;
using Whispered.ViewModel;

namespace Whispered.View.Training
{
	public class ResultWindowSetter : MonoBehaviour
	{
		[SerializeField]
		private TextMeshProUGUI TrainingContent;
		[SerializeField]
		private TextMeshProUGUI AtkBefore;
		[SerializeField]
		private TextMeshProUGUI AtkAfter;

		[SerializeField]
		private TextMeshProUGUI DefBefore;
		[SerializeField]
		private TextMeshProUGUI DefAfter;

		[SerializeField]
		private TextMeshProUGUI HPBefore;
		[SerializeField]
		private TextMeshProUGUI HPAfter;

		[SerializeField]
		private TextMeshProUGUI AgiBefore;
		[SerializeField]
		private TextMeshProUGUI AgiAfter;

		private void OnEnable()
		{
			// Reps come before sets, giving the name on one line and then, for example, "10 x
			// 3set".
			TrainingContent.text = string.Format(
				"{0}\n{1} x {2}set",
				TrainingCharacterGrowth.Instance.TrainingName,
				TrainingCharacterGrowth.Instance.Rep,
				TrainingCharacterGrowth.Instance.Set);

			SetText(AtkBefore, AtkAfter, ModelManager.Instance.UserData.Attack, TrainingCharacterGrowth.Instance.AtkGrowth);
			SetText(DefBefore, DefAfter, ModelManager.Instance.UserData.Defence, TrainingCharacterGrowth.Instance.DefenceGrowth);
			SetText(HPBefore, HPAfter, ModelManager.Instance.UserData.HP, TrainingCharacterGrowth.Instance.HPGrowth);
			SetText(AgiBefore, AgiAfter, ModelManager.Instance.UserData.Agility, TrainingCharacterGrowth.Instance.AgilityGrowth);
		}


		/// <summary>
		/// Example: stat 12 with growth 3 shows 12 and 15, and the after text turns red; when the
		/// growth is zero or less, the after colour is left unchanged.
		/// </summary>
		private void SetText(TextMeshProUGUI before, TextMeshProUGUI after, int userStatus, int increase)
		{
			before.text = userStatus.ToString();
			after.text = (userStatus + increase).ToString();

			if(increase > 0)
			{
				after.color = new Color(1, 0, 0);
			}
		}
	}
}
