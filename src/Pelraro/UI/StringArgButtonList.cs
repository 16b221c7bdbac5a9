/*
 * Base for a list of buttons that each report a string key to the subclass's OnClick. Awake
 * registers one listener for each entry that has a button. Setup, callable from subclasses, adds
 * child buttons not yet listed and removes entries whose button is missing. Get looks up a button
 * by key.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

namespace Pelraro.UI
{
    public abstract class StringArgButtonList : MonoBehaviour
    {
        [System.Serializable]
        protected class Pair
        {
            public string key;
            public Button btn;

            public Pair(Button btn)
            {
                key = "";
                this.btn = btn;
            }
        }

        [SerializeField] protected List<Pair> m_Pair;

        protected UnityEngine.Events.UnityAction<string> onClick { get; set; }

        protected virtual void Awake()
        {
            foreach (var pair in m_Pair)
            {
                var button = pair.btn;
                if (button == null)
                {
                    continue;
                }

                // The key is read when the click happens, so keys edited after Awake still apply;
                // each closure captures its own loop entry.
                button.onClick.AddListener(() => OnClick(pair.key));
            }
        }

        protected void Setup()
        {
            var buttons = transform.GetComponentsInChildren<Button>();

            if (m_Pair == null)
            {
                m_Pair = new List<Pair>();
            }

            foreach (var button in buttons)
            {
                if (m_Pair.FindIndex(x => x.btn == button) < 0)
                {
                    m_Pair.Add(new Pair(button));
                }
            }

            // null要素の削除
            for (var i = m_Pair.Count - 1; i >= 0; i--)
            {
                // Walking backwards keeps RemoveAt from shifting unvisited entries past the index.
                if (m_Pair[i].btn == null)
                {
                    m_Pair.RemoveAt(i);
                }
            }
        }

        public Button Get(string key)
        {
            // With duplicate keys the first listed entry wins; no match returns null.
            var pair = m_Pair.Find(x => x.key == key);
            if (pair == null)
            {
                return null;
            }

            return pair.btn;
        }

        protected abstract void OnClick(string key);
    }
}
