/*
 * Exposes the label of the selected toggle in a toggle group as a reactive string. Every frame it
 * asks the ToggleGroup for its first active toggle and stores the text of that toggle's first
 * TextMeshProUGUI, so subscribers hear of a change within a frame. ChangeToggle selects one toggle
 * by index. SetToggleActiveStatus shows only the listed toggles and makes sure one visible toggle
 * stays on.
 */
using System.Linq;
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Pelraro.UI
{
    [RequireComponent(typeof(ToggleGroup))]
    public class ToggleButtonValueGetter : MonoBehaviour
    {
        [SerializeField] private Toggle[] toggles = new Toggle[3];

        public ReactiveProperty<string> ReactiveSelectValue { get; } = new ReactiveProperty<string>();

        /// <summary> ToggleButtonのTrue情報を持つToggleGroup</summary>
        private ToggleGroup toggleGroup = null;

        public string SelectValue
        {
            get { return ReactiveSelectValue.Value; }
            private set
            {
                ReactiveSelectValue.Value = value;
            }
        }

        private void Awake()
        {
            toggleGroup = GetComponent<ToggleGroup>();
        }

        void Start()
        {
            // Polls instead of listening to each toggle; the ReactiveProperty notifies only when
            // the stored string actually changes.
            Observable.EveryUpdate()
                .Subscribe(GetToggleEnableValue)
                .AddTo(this);
        }

        void GetToggleEnableValue(long value)
        {
            // The label comes from the first TextMeshProUGUI on the active toggle or its children,
            // so each toggle needs one; First throws otherwise.
            if(!toggleGroup.isActiveAndEnabled)
            {
                // An inactive or disabled group, or one with no toggle on, yields an empty string,
                // not null.
                SelectValue = "";
            }
            else
                SelectValue = toggleGroup.ActiveToggles()
                               .FirstOrDefault()?.GetComponentsInChildren<TextMeshProUGUI>().First().text ?? "";
        }

        /// <summary>
        /// TogglesのIndexを0と置いて、任意のToggleをtrueにする
        /// </summary>
        /// <param name="toggleIndex"></param>
        public void ChangeToggle(int toggleIndex)
        {
            // Indices at or past the array end are ignored and leave the current selection
            // unchanged.
            if (!(toggleIndex < toggles.Length)) return;

            foreach(var toggle in toggles)
            {
                toggle.isOn = false;
            }
            toggles[toggleIndex].isOn = true;
        }

        /// <summary>
        /// 有効なボタンだったら以下処理
        /// 1. 引数値のToggleを表示
        /// 2. 配列Toggles内取りえぬインデックスと判定されたら表示しない
        /// 3. ToggleGroupコンポーネント内に選択中のToggleがなくなった場合、最初に表示されているToggleを選択する
        /// </summary>
        /// <param name="validToggleIndex"></param>
        public void SetToggleActiveStatus(int[] validToggleIndex)
        {
            foreach (var toggle in toggles)
            {
                toggle.gameObject.SetActive(false);
            }

            // Listed indices beyond the array are skipped, and repeats just reactivate the same
            // toggle.
            foreach (int index in validToggleIndex)
            {
                if (index >= toggles.Length)
                {
                    continue;
                }

                toggles[index].gameObject.SetActive(true);
            }

            // The fallback walks the array, not the argument: with indices {2, 0} and nothing on,
            // toggles[0] is switched on.
            if (toggleGroup.AnyTogglesOn() == false)
            {
                foreach (var toggle in toggles)
                {
                    if (toggle.gameObject.activeSelf)
                    {
                        toggle.isOn = true;
                        break;
                    }
                }
            }
        }
    }
}
