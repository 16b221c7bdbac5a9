/*
 * Character creation and editing screen. On start it copies any saved user data into the name
 * field and three toggle groups. It then checks every frame whether the name is filled and each
 * group has a selection, and enables the confirm button only when both hold. Each toggle's value
 * is the integer shown in its first child Text, both when restoring a choice and when reading one.
 * Confirming writes the choices into the shared user data and saves it. It then changes scenes for
 * a new character, or destroys this window when modifying.
 */
using System.Collections.Generic;
using System.Linq;
using System;
using UnityEngine;
using Pelraro;
using UnityEngine.UI;
using Pelraro.Messaging;
using Pelraro.Messaging.Request;
using UniRx;
using Whispered.Model;

namespace Whispered.View.CharacterMake
{
    public class CharacterMakeView : MonoBehaviour, IView
    {
        [SerializeField]
        private Text NameBox;
        [SerializeField]
        private ToggleGroup CharacterVisual;
        [SerializeField]
        private ToggleGroup CharacterVoice;
        [SerializeField]
        private ToggleGroup GenderIdentity;
        [SerializeField]
        private Button ActivateButton;
        private UserData UserData { get; set; }
        private void Start()
        {
            UserData = ModelManager.Instance.UserData;
            // A saved name is taken as the sign that data exists; with no name the controls keep
            // their scene defaults.
            if (!string.IsNullOrEmpty(UserData.Name))
            {
                SetUserDataToUI();
            }
            ActivateButton.interactable = false;
            // Polls once per frame; AddTo(this) ends the subscription when this component is
            // destroyed.
            Observable.IntervalFrame(1).Subscribe(CheckActiveButton).AddTo(this);
            LoadingWindowManager.Instance.UnsetLoadingWindow();
        }

        private void SetUserDataToUI()
        {
            SetNameToTextBox();
            SetDataToToggle(CharacterVisual, UserData.CharacterType);
            SetDataToToggle(CharacterVoice, UserData.VoiceType);
            SetDataToToggle(GenderIdentity, UserData.GenderIdentity);
        }

        private void SetNameToTextBox()
        {
            // NameBox is the display Text, so the name is written through the parent InputField;
            // with no InputField above it, the name is not restored.
            InputField inputField = NameBox.gameObject.GetComponentInParent<InputField>();
            if (inputField == null) return;
            inputField.text = UserData.Name;
        }

        private void SetDataToToggle(ToggleGroup toggleGroup, int value)
        {
            Toggle[] toggles = toggleGroup.gameObject.GetComponentsInChildren<Toggle>();
            foreach (Toggle toggle in toggles)
            {
                int val;
                try
                {
                    // Toggles whose first Text is missing or not a number are skipped. The first
                    // toggle whose number equals value is switched on, e.g. value 2 selects the
                    // toggle labelled 2.
                    val = int.Parse(toggle.GetComponentsInChildren<Text>().First().text);
                }
                catch (Exception)
                {
                    continue;
                }
                if (value == val)
                {
                    toggle.isOn = true;
                    break;
                }
            }
        }

        private void CheckActiveButton(long frame)
        {
            if (NameBox == null || string.IsNullOrEmpty(NameBox.text))
            {
                ActivateButton.interactable = false;
            }
            else if (CharacterVisual == null || !CharacterVisual.AnyTogglesOn())
            {
                ActivateButton.interactable = false;
            }
            else if (CharacterVoice == null || !CharacterVoice.AnyTogglesOn())
            {
                ActivateButton.interactable = false;
            }
            else if (GenderIdentity == null || !GenderIdentity.AnyTogglesOn())
            {
                ActivateButton.interactable = false;
            }
            else ActivateButton.interactable = true;
        }

        public void OnClickOKButton()
        {
            UserData.Name = NameBox.text;
            // A new character starts with these fixed stats; the modify path leaves them
            // untouched.
            UserData.Attack = 482;
            UserData.Agility = 100;
            UserData.HP = 2000;
            UserData.Defence = 128;
            UserData.CharacterType = GetToggleValue(CharacterVisual);
            UserData.VoiceType = GetToggleValue(CharacterVoice);
            UserData.GenderIdentity = GetToggleValue(GenderIdentity);
            UserData.Save();
            Dictionary<string, SceneOperation> scs = new Dictionary<string, SceneOperation>();
            scs.Add(Constants.SCENE_TOP, SceneOperation.Move);
            scs.Add(Constants.SCENE_MENU, SceneOperation.Add);
            scs.Add(Constants.SCENE_STATUS, SceneOperation.Add);
            SceneOperationRequest sor = SceneOperationRequest.CreateSceneRequest(scs);
            Messenger.Publish<SceneOperationRequest>(sor);
        }

        public void OnClickOKButtonModify()
        {
            UserData.Name = NameBox.text;
            UserData.CharacterType = GetToggleValue(CharacterVisual);
            UserData.VoiceType = GetToggleValue(CharacterVoice);
            UserData.GenderIdentity = GetToggleValue(GenderIdentity);
            UserData.Save();
            Destroy(gameObject);
        }

        private int GetToggleValue(ToggleGroup tg)
        {
            try
            {
                // Reads the first active toggle's label as the value. With nothing active or a
                // non-numeric label, the error is logged and 0 is stored.
                return int.Parse(tg.ActiveToggles().First().GetComponentsInChildren<Text>().First().text);
            }
            catch (Exception e)
            {
                Debug.LogError(e);
                return 0;
            }
        }

    }
}
