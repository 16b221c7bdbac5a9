/*
 * Checks per-character tweens from CharTween and its example components, and the
 * DOTweenCYInstruction waits that end a coroutine on a tween's state. The helpers compare vectors
 * and colours within a tolerance and read each character's vertical offset. Each test steps the
 * host by frames and asserts offsets, colours or keepWaiting at fixed points.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using CharTween;
using CharTween.Examples;
using DG.Tweening;
using Pelraro.Text;
using TMPro;
using UnityEngine;
using Xunit;

namespace Whispered.Tests
{
    /// <summary>Per-character tweens and DOTweenCYInstruction's waits.</summary>
    public class TweenTests : GameTest
    {
        static void AssertNear(Vector3 expected, Vector3 actual)
        {
            // Passes when the distance between the two vectors is below 1e-3.
            Assert.True((expected - actual).magnitude < 1e-3f, "expected " + expected + ", was " + actual);
        }

        static void AssertNear(Color expected, Color actual)
        {
            // RGB is compared as a vector; alpha separately, to three decimals.
            AssertNear(new Vector3(expected.r, expected.g, expected.b), new Vector3(actual.r, actual.g, actual.b));
            Assert.Equal(expected.a, actual.a, 3);
        }

        static float[] Heights(CharTweener tweener)
        {
            // One value per character index, from 0 to CharacterCount - 1.
            return Enumerable.Range(0, tweener.CharacterCount).Select(i => tweener.GetOffset(i).y).ToArray();
        }

        [Fact]
        public void JumpingCharacterJumpsEachCharacterAtAStaggeredPosition()
        {
            var text = Make("Score", typeof(JumpingCharacter)).GetComponent<TextMeshProUGUI>();
            Frames(1);
            Assert.Equal("1000", text.text);
            var tweener = text.GetCharTweener();
            // 0, 1/3, 2/3 and 1 s into a 0.7 s jump of 20, snapped to whole units.
            Assert.Equal(new[] { 0f, 20f, 4f, 0f }, Heights(tweener));

            // Ten frames move each character to the height its right-hand neighbour had, so the
            // stagger between characters equals ten frames.
            Frames(10);
            Assert.Equal(new[] { 20f, 4f, 0f, 0f }, Heights(tweener));
            // Twelve frames later every character has landed.
            Frames(12);
            Assert.Equal(new[] { 0f, 0f, 0f, 0f }, Heights(tweener));
            AssertNoErrors();
        }

        [Fact]
        public void CharTweenExampleSimpleCirclesAndColoursEachCharacterAtAStaggeredPosition()
        {
            var text = Make("Title", typeof(TextMeshProUGUI), typeof(CharTweenExampleSimple)).GetComponent<TextMeshProUGUI>();
            Frames(1);
            Assert.Equal("DETERMINATION", text.text);
            var tweener = text.GetCharTweener();
            // Character i starts i/12 s into 0.5 s loops: a sixth of a turn more per character.
            AssertNear(Vector3.zero, tweener.GetOffset(0));
            AssertNear(new Vector3(-0.025f, 0.0433f, 0f), tweener.GetOffset(1));
            AssertNear(new Vector3(-0.1f, 0f, 0f), tweener.GetOffset(3));
            AssertNear(Vector3.zero, tweener.GetOffset(6));
            // The colour goes to yellow and back (out-quad ease).
            AssertNear(Color.white, tweener.GetColor(0));
            AssertNear(Color.Lerp(Color.white, Color.yellow, 0.75f), tweener.GetColor(3));
            AssertNear(Color.yellow, tweener.GetColor(6));

            // They loop for ever: after one loop the circle is back, the colour has turned.
            Frames(15);
            AssertNear(new Vector3(-0.025f, 0.0433f, 0f), tweener.GetOffset(1));
            AssertNear(new Vector3(-0.1f, 0f, 0f), tweener.GetOffset(3));
            AssertNear(Color.yellow, tweener.GetColor(0));
            AssertNear(Color.white, tweener.GetColor(6));
            AssertNoErrors();
        }

        [Fact]
        public void CompletionAndKillWaitsEndACoroutineWhenTheTweenCompletesOrIsKilled()
        {
            var text = Make("Text", typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>();
            var tweener = text.GetCharTweener();
            // once completes after 0.5 s; forever yoyos with unlimited loops.
            var once = tweener.DOColor(0, Color.red, 0.5f);
            var forever = tweener.DOColor(1, Color.red, 0.5f).SetLoops(-1, LoopType.Yoyo);
            var done = new List<string>();
            IEnumerator Wait(string name, CustomYieldInstruction wait)
            {
                yield return wait;
                done.Add(name);
            }
            text.StartCoroutine(Wait("completion", new DOTweenCYInstruction.WaitForCompletion(once)));
            text.StartCoroutine(Wait("endless completion", new DOTweenCYInstruction.WaitForCompletion(forever)));
            text.StartCoroutine(Wait("kill", new DOTweenCYInstruction.WaitForKill(forever)));

            // No wait ends in the first ten frames; the single tween completes within the next
            // ten.
            Frames(10);
            Assert.Empty(done);
            Assert.True(Host.StepUntil(() => done.Count > 0, 10));
            Assert.Equal(new[] { "completion" }, done);
            Assert.True(once.IsComplete());

            // Endless loops never complete: only the kill ends those waits.
            Frames(30);
            Assert.Single(done);
            // Killing forever ends both of its waits in the next frame, listed in the order their
            // coroutines were started.
            forever.Kill();
            Frames(1);
            Assert.Equal(new[] { "completion", "endless completion", "kill" }, done);
            AssertNoErrors();
        }

        [Fact]
        public void StartPositionRewindAndElapsedLoopsWaitsEndWhenTheirConditionHolds()
        {
            var tweener = Make("Text", typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>().GetCharTweener();
            var tween = tweener.DOColor(0, Color.red, 1f);
            // All three waits are created before the tween has played a frame.
            var start = new DOTweenCYInstruction.WaitForStart(tween);
            var position = new DOTweenCYInstruction.WaitForPosition(tween, 0.5f);
            var rewind = new DOTweenCYInstruction.WaitForRewind(tween);

            // Not played yet: at position 0, but not rewound.
            Assert.True(start.keepWaiting);
            Assert.True(rewind.keepWaiting);
            Frames(1);
            Assert.False(start.keepWaiting);
            Assert.True(rewind.keepWaiting);
            Assert.True(position.keepWaiting);
            // The position wait ends in the first frame at or past 0.5, here between 0.5 and 0.54.
            Assert.True(Host.StepUntil(() => !position.keepWaiting, 30));
            Assert.InRange(tween.position, 0.5f, 0.54f);
            Assert.True(rewind.keepWaiting);
            tween.Rewind();
            Assert.False(rewind.keepWaiting);
            // A rewound tween is paused: it stays at the start.
            Frames(3);
            Assert.False(rewind.keepWaiting);
            Assert.Equal(0f, tween.position);

            var loops = tweener.DOColor(1, Color.red, 0.2f).SetLoops(3);
            // Ends after two of the three loops, while the tween is still active.
            var elapsed = new DOTweenCYInstruction.WaitForElapsedLoops(loops, 2);
            Assert.True(Host.StepUntil(() => !elapsed.keepWaiting, 30));
            Assert.Equal(2, loops.CompletedLoops());
            Assert.True(loops.active);

            // A tween killed before it plays ends the wait for its start.
            var killed = tweener.DOColor(2, Color.red, 1f);
            var killedStart = new DOTweenCYInstruction.WaitForStart(killed);
            killed.Kill();
            Assert.False(killedStart.keepWaiting);
            AssertNoErrors();
        }
    }
}
