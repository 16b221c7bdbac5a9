/*
 * Converts between DateTime and Unix time in whole seconds, measured from a fixed UTC epoch field.
 * Local times are turned into UTC first, and results are turned back into local time.
 */
using System;
using UnityEngine;

namespace Pelraro
{
    public class TimeConverter
    {

        /// <summary>
        /// 指定日時（ローカルタイム）をUNIX時刻へ変換する関数。
        /// (ローカルタイムをUTCへ変換するため、.Netに標準であるDateTimeOffsetは使用していない)
        /// </summary>
        /// <param name="targetTime">変換したいDateTime型のデータ</param>
        /// <returns>変換後のUNIX時刻（秒）</returns>
        public static long ToUnixTime(DateTime targetTime)
        {
            targetTime = targetTime.ToUniversalTime();
            // The cast truncates toward zero, so 1.9 seconds past the epoch gives 1.
            return (long)(targetTime - UNIX_EPOCH).TotalSeconds;
        }

        /// <summary>
        /// UNIX時刻（秒）をローカルのタイムゾーンのDateTimeへ変換する
        /// </summary>
        /// <param name="unixTime">UNIX時刻</param>
        /// <returns>DateTime型の時刻</returns>
        public static DateTime FromUnixTime(long unixTime)
        {
            DateTime targetTime = UNIX_EPOCH;
            targetTime = targetTime.AddSeconds(unixTime);
            // AddSeconds keeps the Utc kind, so ToLocalTime shifts the result to this machine's
            // zone.
            return targetTime.ToLocalTime();
        }

        /// <summary>
        /// private：1970/1/1 00:00:00(UTC) を格納するDateTime。これ以外は使用しない。
        /// </summary>
        private static readonly DateTime UNIX_EPOCH = new DateTime(1970, 01, 01, 0, 0, 0, DateTimeKind.Utc);

    }
}
