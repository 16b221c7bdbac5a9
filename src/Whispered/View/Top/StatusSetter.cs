/*
 * Fills the status panel from the shared user data on start. It sets the player icon sprite named
 * from the character type, plus the name and the four stats as text.
 */
using UnityEngine;
using UnityEngine.UI;
using Pelraro;
using Pelraro.Resource;
using Whispered.Model;
using TMPro;

namespace Whispered.View.Top
{
    public class StatusSetter : MonoBehaviour
    {
        [SerializeField]
        private Image Icon;
        
        [SerializeField]
        private TextMeshProUGUI Name;

        [SerializeField]
        private TextMeshProUGUI Attack;

        [SerializeField]
        private TextMeshProUGUI Hp;

        [SerializeField]
        private TextMeshProUGUI Defence;

        [SerializeField]
        private TextMeshProUGUI Agirity;

        private UserData UserData { get; set; }

        private async void Start()
        {
            LoadingWindowManager.Instance.UnsetLoadingWindow();
            UserData = ModelManager.Instance.UserData;
            // Each field is checked for null, so a panel may omit any of them. The icon name
            // appends the character type, e.g. type 2 loads icon_player2, and the texts are set
            // only after that load completes.
            if (Icon != null) Icon.sprite = await ResourceLoader.Load<Sprite>("icon_player" + UserData.CharacterType);
            if (Name != null) Name.text = UserData.Name;
            if (Attack != null) Attack.text = UserData.Attack.ToString();
            if (Hp != null) Hp.text = UserData.HP.ToString();
            if (Defence != null) Defence.text = UserData.Defence.ToString();
            if (Agirity != null) Agirity.text = UserData.Agility.ToString();
        }
    }
}
