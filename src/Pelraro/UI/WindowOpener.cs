/*
 * Asks ResourceLoader to instantiate the window named WindowName when its button method runs, and
 * does nothing for a null or empty name; because the method is async void, the caller does not
 * wait for loading.
 */
using Cysharp.Threading.Tasks;
using Pelraro.Resource;
using UnityEngine;

namespace Pelraro.UI
{
    public class WindowOpener : MonoBehaviour
    {
        [SerializeField] private string WindowName;

        public async void OnClickButton()
        {
            if (string.IsNullOrEmpty(WindowName)) return;
            await ResourceLoader.Instantiate(WindowName, null, false);
        }
    }
}
