namespace UnityEngine.UI.Tweens
{
    /// <summary>
    /// A tweenable value.
    /// </summary>
    interface ITweenValue
    {
        /// <summary>
        /// Tween the value with of a normalized time.
        /// </summary>
        void TweenValue(float floatPercentage);

        /// <summary>
        /// Ignore Timescale
        /// </summary>
        bool ignoreTimeScale { get; }

        /// <summary>
        /// The duration of the tween.
        /// </summary>
        float duration { get; }

        /// <summary>
        /// Is the tween target still valid.
        /// </summary>
        /// <returns></returns>
        bool ValidTarget();

        /// <summary>
        /// Callback for when the tween has finished.
        /// </summary>
        void Finished();
    }
}
