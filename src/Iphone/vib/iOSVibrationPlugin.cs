/*
 * Forwards an integer to a native vibration function that is statically linked into the iOS app
 * binary, which is what the __Internal import resolves against.
 */
using System.Runtime.InteropServices;

namespace Iphone.vib
{
    public static class iOSVibrationPlugin
    {
        [DllImport("__Internal")]
        private static extern void VibrationPluginBridge(int i);

        public static void PlayVibration(int number)
        {
            VibrationPluginBridge(number);
        }
    }
}
