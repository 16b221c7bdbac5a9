/*
 * Adds one to the inherited count on every OnClick call, so completion fires after enough clicks.
 */
using UniRx;

namespace Pelraro.Counter
{
    public class TouchCounter : AbstractCounter
    {
        public void OnClick()
        {
            Count.Value++;
        }
    }
}
