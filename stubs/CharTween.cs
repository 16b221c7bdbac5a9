// Stand-in for the CharTween package (CharTween.CharTweener): per-character offsets and colours of
// a TMP_Text, moved by DOTween stand-in tweens. Written from the game's calls.
using System;
using DG.Tweening;
using TMPro;
using UnityEngine;

namespace CharTween
{
    /// <summary>
    /// Offsets and colours are only kept in arrays here, whereas CharTween writes them into the
    /// text's mesh vertices.
    /// </summary>
    public class CharTweener : MonoBehaviour
    {
        Vector3[] m_Offsets = new Vector3[0];
        Color[] m_Colors = new Color[0];

        public TMP_Text Text { get; set; }
        public int CharacterCount { get { return Text.text.Length; } }

        public void Initialize() { Ensure(CharacterCount); }

        void Ensure(int count)
        {
            if (m_Offsets.Length >= count) return;
            var old = m_Colors.Length;
            Array.Resize(ref m_Offsets, count);
            Array.Resize(ref m_Colors, count);
            for (int i = old; i < count; i++) m_Colors[i] = Text.color;
        }

        public Vector3 GetOffset(int charIndex) { Ensure(charIndex + 1); return m_Offsets[charIndex]; }
        public Color GetColor(int charIndex) { Ensure(charIndex + 1); return m_Colors[charIndex]; }

        public Sequence DOJump(int charIndex, Vector3 endValue, float jumpPower, int numJumps, float duration, bool snapping = false)
        {
            Ensure(charIndex + 1);
            var start = m_Offsets[charIndex];
            return new Sequence(duration, t =>
            {
                var frac = t * numJumps % 1f;
                var offset = Vector3.Lerp(start, endValue, t) + Vector3.up * (jumpPower * 4f * frac * (1f - frac));
                if (snapping) offset = new Vector3((float)Math.Round(offset.x), (float)Math.Round(offset.y), (float)Math.Round(offset.z));
                m_Offsets[charIndex] = offset;
            });
        }

        public Sequence DOJumpAnchorPos(int charIndex, Vector2 endValue, float jumpPower, int numJumps, float duration, bool snapping = false)
        {
            return DOJump(charIndex, endValue, jumpPower, numJumps, duration, snapping);
        }

        /// <summary>Goes once round a circle through the character's start, as a path of pathPoints.</summary>
        public Tweener DOCircle(int charIndex, float radius, float duration, int pathPoints, PathType pathType, PathMode pathMode)
        {
            // This stub ignores pathPoints, pathType and pathMode and follows the exact circle,
            // whereas CharTween builds a path from that many points.
            Ensure(charIndex + 1);
            var start = m_Offsets[charIndex];
            return new Tweener(duration, t =>
            {
                var angle = 2f * Mathf.PI * t;
                m_Offsets[charIndex] = start + new Vector3(radius * (Mathf.Cos(angle) - 1f), radius * Mathf.Sin(angle), 0f);
            });
        }

        public Tweener DOColor(int charIndex, Color endValue, float duration)
        {
            Ensure(charIndex + 1);
            var start = m_Colors[charIndex];
            return new Tweener(duration, t => m_Colors[charIndex] = Color.Lerp(start, endValue, t));
        }
    }
}
