/*
 * Static helpers that pass a vibration request to a platform plugin and log the argument;
 * VibrationDefault is the entry point the counters use.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

namespace Pelraro.UI
{
    public class Vibrator
    {
        /// <summary> iosデバイスを振動させる </summary>
        public static void VibrationForiOS(int n)
        {
            Iphone.vib.iOSVibrationPlugin.PlayVibration(n);
            // Logging follows the plugin call, so a plugin call that throws produces no log line.
            Debug.LogFormat("iOS vibrate. {0}", n);
        }

        /// <summary> androidデバイスを振動させる </summary>
        public static void VibrationForAndroid(int milisec)
        {
            AndroidVibrationPlugin.Vibrate(milisec);
            Debug.LogFormat("Android vibrate. {0}", milisec);
        }

        /// <summary>
        /// デフォルトの振動
        /// Androidの振動のみを行う
        /// </summary>
        /// <param name="iOS"></param>
        /// <param name="Android"></param>
        public static void VibrationDefault(int iOS, int Android)
        {
            VibrationForAndroid(Android);
        }
    }
}
