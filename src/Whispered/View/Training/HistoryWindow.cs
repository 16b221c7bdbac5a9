/*
 * Closes the history window by destroying its whole GameObject when clicked.
 */
using UnityEngine;
namespace Whispered.View.Training
{
    public class HistoryWindow : MonoBehaviour
    {
        public void OnClickClose()
        {
            Destroy(this.gameObject);
        }
    }
}
