// Stand-in for DOTween (DG.Tweening) as the game calls it: tweens with a duration, an ease and
// loops (Restart or Yoyo), their position and full position, active, IsComplete, CompletedLoops and
// playedOnce, and Rewind (back to the start, paused); a DOTweenComponent advances the tweens that
// are not paused each frame with Time.deltaTime and kills a tween when it completes. Written from
// the game's calls; it is not DOTween's code.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public enum Ease { Linear, OutQuad }
    public enum LoopType { Restart, Yoyo }
    public enum PathType { Linear, CatmullRom }
    public enum PathMode { Ignore, Full3D, TopDown2D, Sidescroller2D }

    public abstract class Tween
    {
        internal float m_Duration;
        internal int m_Loops = 1;
        internal LoopType m_LoopType;
        internal Ease m_Ease = Ease.OutQuad;
        internal Action<float> m_Apply;
        int m_CompletedLoops;

        protected Tween(float duration, Action<float> apply)
        {
            m_Duration = duration;
            m_Apply = apply;
            Core.DOTweenComponent.Add(this);
        }

        public bool active { get; internal set; } = true;
        internal bool m_Paused;
        public bool playedOnce { get; internal set; }
        /// <summary>Time within the current loop.</summary>
        public float position { get; private set; }
        /// <summary>Time including the completed loops; setting it moves the tween there.</summary>
        public float fullPosition
        {
            get { return m_CompletedLoops * m_Duration + position; }
            set { Goto(value); }
        }

        public int CompletedLoops() { return m_CompletedLoops; }
        public bool IsComplete() { return m_Loops >= 0 && m_CompletedLoops >= m_Loops; }

        internal void Goto(float to)
        {
            to = Math.Max(0f, to);
            if (m_Loops >= 0 && to >= m_Duration * m_Loops)
            {
                m_CompletedLoops = m_Loops;
                position = m_Duration;
            }
            else
            {
                m_CompletedLoops = m_Duration > 0f ? (int)(to / m_Duration) : 0;
                position = to - m_CompletedLoops * m_Duration;
            }
            var t = m_Duration > 0f ? position / m_Duration : 1f;
            var loop = IsComplete() ? m_CompletedLoops - 1 : m_CompletedLoops;
            if (m_LoopType == LoopType.Yoyo && loop % 2 == 1) t = 1f - t;
            m_Apply(Evaluate(m_Ease, t));
        }

        internal void Update(float deltaTime)
        {
            if (!active || m_Paused) return;
            if (IsComplete()) { active = false; return; }
            playedOnce = true;
            Goto(fullPosition + deltaTime);
            if (IsComplete()) active = false;
        }

        static float Evaluate(Ease ease, float t)
        {
            return ease == Ease.Linear ? t : t * (2f - t);
        }
    }

    public class Tweener : Tween
    {
        internal Tweener(float duration, Action<float> apply) : base(duration, apply) { }
    }

    public sealed class Sequence : Tween
    {
        internal Sequence(float duration, Action<float> apply) : base(duration, apply) { }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.m_Ease = ease; return t; }
        public static T SetLoops<T>(this T t, int loops) where T : Tween { t.m_Loops = loops; return t; }
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            t.m_Loops = loops;
            t.m_LoopType = loopType;
            return t;
        }
    }

    public static class TweenExtensions
    {
        public static void Kill(this Tween t) { t.active = false; }
        public static void Rewind(this Tween t) { t.Goto(0f); t.m_Paused = true; }
    }
}

namespace DG.Tweening.Core
{
    /// <summary>Advances every live tween once a frame.</summary>
    public sealed class DOTweenComponent : MonoBehaviour
    {
        static DOTweenComponent s_Instance;
        readonly List<Tween> m_Tweens = new List<Tween>();

        internal static void Add(Tween tween)
        {
            if (s_Instance == null)
            {
                var go = new GameObject("[DOTween]");
                DontDestroyOnLoad(go);
                s_Instance = go.AddComponent<DOTweenComponent>();
            }
            s_Instance.m_Tweens.Add(tween);
        }

        void Update()
        {
            foreach (var tween in m_Tweens.ToArray()) tween.Update(Time.deltaTime);
            m_Tweens.RemoveAll(t => !t.active);
        }
    }
}
