/*
 * Holds the transition mode, instant or tweened, and its duration for an accordion, and makes
 * Unity add a vertical layout group, a content size fitter and a toggle group; this class itself
 * only stores the two settings.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace Pelraro.UI
{
    [RequireComponent(typeof(VerticalLayoutGroup)), RequireComponent(typeof(ContentSizeFitter)), RequireComponent(typeof(ToggleGroup))]
    public class Accordion : MonoBehaviour
    {
        public enum Trans { Instant, Tween }

        [SerializeField] private Trans _Transition = Trans.Instant;
        [SerializeField] private float _TransitionDuration = 0.3f;
        public Trans Transition { get { return _Transition; } set { _Transition = value; } }
        public float TransitionDuration { get { return _TransitionDuration; } set { _TransitionDuration = value; } }
    }
}
