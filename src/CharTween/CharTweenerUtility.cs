/*
 * Attaches one CharTweener per TMP_Text on the first call and caches it in a static dictionary
 * keyed by that text, so later calls reuse it.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace CharTween {
    
    public static class CharTweenerUtility {
        static readonly Dictionary<TMP_Text, CharTweener> CharModifiers = new Dictionary<TMP_Text, CharTweener>();
 
        public static CharTweener GetCharTweener(this TMP_Text text) {
            // A destroyed cached component compares equal to null, so it falls through and is
            // replaced.
            if (CharModifiers.ContainsKey(text) && CharModifiers[text] != null) return CharModifiers[text];
             
            var charTweener = CharModifiers[text] = text.gameObject.AddComponent<CharTweener>();
            charTweener.Text = text;
            charTweener.Initialize();
         
            return charTweener;
        }
    }
}
