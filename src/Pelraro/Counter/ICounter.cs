/*
 * Counter that publishes its count as a float stream running between a settable start value and
 * end value.
 */
using System;

namespace Pelraro.Counter
{
    /// <summary>
    /// カウンターのインターフェイス
    /// </summary>
    public interface ICounter
    {
        IObservable<float> CountObserver { get; }

        void SetEndCount(int count);
        void SetStartCount(int count);
    }
}
