/*
 * Menu view whose only job is to clear the loading overlay each time it is enabled.
 */
using UnityEngine;
using UnityEngine.UI;
using Pelraro;
using Pelraro.Messaging;
using Pelraro.Messaging.Request;
using Whispered.Model;

namespace Whispered.View.Top
{
    public class MenuView : MonoBehaviour
    {

        private void OnEnable()
        {
            LoadingWindowManager.Instance.UnsetLoadingWindow();
        }
    }
}
