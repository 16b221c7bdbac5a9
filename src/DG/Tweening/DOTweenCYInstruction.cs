using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>
    /// Enables the use of special custom YieldInstructions that wait for tween completion.<para/>
    /// All these YieldInstructions will return TRUE if the tween is killed whilst they're being used.
    /// </summary>
    public static class DOTweenCYInstruction
    {
        /// <summary>
        /// Waits until the tween is killed or completed.<para/>
        /// WaitForKill already returns on complete, but WaitForCompletion can return earlier if loops are infinite
        /// </summary>
        public class WaitForCompletion : CustomYieldInstruction
        {
            private readonly Tween t;

            public override bool keepWaiting
            {
                get {
                    // With infinite loops IsComplete is never true, so this wait ends only when
                    // the tween is killed.
                    return t.active && !t.IsComplete();
                }
            }

            public WaitForCompletion(Tween tween)
            {
                t = tween;
            }
        }

        /// <summary>
        /// Waits until the tween is killed or goes back to the start position
        /// </summary>
        public class WaitForRewind : CustomYieldInstruction
        {
            private readonly Tween t;

            public override bool keepWaiting
            {
                // playedOnce stops it returning before the first play; a position of zero on any
                // loop then counts as rewound.
                get { return t.active && (!t.playedOnce || t.position * (t.CompletedLoops() + 1) > 0); }
            }

            public WaitForRewind(Tween tween)
            {
                t = tween;
            }
        }

        /// <summary>
        /// Waits until the tween is killed
        /// </summary>
        public class WaitForKill : CustomYieldInstruction
        {
            private readonly Tween t;

            /// <summary>
            /// Killing also covers completion when auto-kill is on, so this returns on complete as
            /// well.
            /// </summary>
            public override bool keepWaiting => t.active;

            public WaitForKill(Tween tween)
            {
                t = tween;
            }
        }

        /// <summary>
        /// Waits until the tween has elapsed a certain amount of loops.<para/>
        /// BEWARE: for Sequences with nested looping tweens,
        /// requires DOTween Pro to return the correct elapsed loops.
        /// </summary>
        public class WaitForElapsedLoops : CustomYieldInstruction
        {
            private readonly Tween t;
            private readonly int elapsedLoops;

            public override bool keepWaiting
            {
                // An infinite-loop tween reaches any count; a killed tween ends the wait early.
                get { return t.active && t.CompletedLoops() < elapsedLoops; }
            }

            public WaitForElapsedLoops(Tween tween, int elapsedLoops)
            {
                t = tween;
                this.elapsedLoops = elapsedLoops;
            }
        }

        /// <summary>
        /// Waits until the tween has reached a certain position (calculates loops too).<para/>
        /// BEWARE: won't trigger in case of infinite loops or if the tween gets rewinded or killed before that
        /// </summary>
        public class WaitForPosition : CustomYieldInstruction
        {
            private readonly Tween t;
            private readonly float position;

            public override bool keepWaiting
            {
                // Total progress is position times completed loops plus one, e.g. position 0.5 in
                // loop 2 gives 0.5 x 3 = 1.5.
                get { return t.active && t.position * (t.CompletedLoops() + 1) < position; }
            }

            public WaitForPosition(Tween tween, float position)
            {
                t = tween;
                this.position = position;
            }
        }

        /// <summary>
        /// Waits until the tween is playing
        /// </summary>
        public class WaitForStart : CustomYieldInstruction
        {
            private readonly Tween t;

            public override bool keepWaiting
            {
                // Ends on first play or when the tween is killed before it starts.
                get { return t.active && !t.playedOnce; }
            }

            public WaitForStart(Tween tween)
            {
                t = tween;
            }
        }
    }
}
