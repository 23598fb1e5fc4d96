/*
 * Converts between DateTime and Unix seconds and checks whether a timestamp is still recent;
 * IsTimeOut also stores the last elapsed span in the static timeSpan so callers can log it
 * afterwards.
 */
using System;
using UnityEngine;

namespace SELBETO
{

    public static class DataTimeExtensions
    {
        public static TimeSpan timeSpan;

        public static int ToUnixTimestamp(this DateTime target)
        {
            if (target.Kind == DateTimeKind.Unspecified)
            {
                target = target.ToLocalTime();
            }
            // 621355968000000000 is the tick count of 1970-01-01 UTC, and a tick is 100 ns, so
            // dividing by 10^7 gives whole seconds; an Unspecified kind is treated as local time
            // first.
            return (int)((target.ToUniversalTime().Ticks - 621355968000000000) / 10000000);
        }

        public static DateTime ToLocalDateTime(this int target)
        {
            // The L suffix makes the multiplication long, so large second counts do not overflow
            // int.
            DateTime dtStart = new DateTime(621355968000000000 + target * 10000000L, DateTimeKind.Utc);
            return dtStart.ToLocalTime();
        }

        /// <summary>
        /// 给定的时间是否未超时
        /// </summary>
        /// <param name="_timeStamp">时间戳</param>
        /// <param name="maxDay">最大天数</param>
        /// <param name="maxHours">最大小时</param>
        /// <param name="maxMinutes">最大分钟</param>
        /// <param name="maxSecond">最大秒数</param>
        public static bool IsTimeOut(int _timeStamp, int maxDay = 0, int maxHours = 0, int maxMinutes = 1, int maxSecond = 60)
        {
            // Returns true while the stamp is still valid. Each component of the span is compared
            // on its own, not the total: with maxMinutes 1, 1 min 30 s stays valid, 2 min fails,
            // and 1 h 0 min fails when maxHours is 0. Seconds is at most 59, so the default
            // maxSecond of 60 never fails that test.
            bool istime = true;
            DateTime beforTime = ToLocalDateTime(_timeStamp);
            TimeSpan ts = DateTime.Now - beforTime;
            int days = ts.Days;
            int hours = ts.Hours;
            int minutes = ts.Minutes;
            int second = ts.Seconds;
            timeSpan = ts;
            if (second > maxSecond) {
                istime = false;
            } else if (minutes > maxMinutes) {
                istime = false;
            } else if (hours > maxHours) {
                istime = false;
            } else if (days > maxDay) {
                istime = false;
            }
            return istime;
        }
    }
}
