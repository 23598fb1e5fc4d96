using System;
using System.Globalization;

namespace SELBETO
{
    /// <summary>
    /// 授权时效检查
    /// </summary>
    public static class Lisence
    {
        private static readonly string[] FORMATS =
        {
            "yyyy-MM-dd HH:mm:ss", "yyyy/MM/dd HH:mm:ss", "yyyy-MM-dd", "yyyy/MM/dd", "yyyy.MM.dd", "yyyyMMdd"
        };

        /// <summary>
        /// True while the licence time _time has not passed at _now. A date without a time of day
        /// lasts to the end of that day. A time that cannot be read counts as passed.
        /// </summary>
        public static bool CompareUseTime(DateTime _now, string _time)
        {
            if (string.IsNullOrEmpty(_time))
            {
                return false;
            }
            _time = _time.Trim();
            DateTime _end;
            if (!DateTime.TryParseExact(_time, FORMATS, CultureInfo.InvariantCulture, DateTimeStyles.None, out _end)
                && !DateTime.TryParse(_time, CultureInfo.CurrentCulture, DateTimeStyles.None, out _end)
                && !DateTime.TryParse(_time, CultureInfo.InvariantCulture, DateTimeStyles.None, out _end))
            {
                return false;
            }
            if (_end.TimeOfDay == TimeSpan.Zero && !_time.Contains(":"))
            {
                _end = _end.AddDays(1);
                return _now < _end;
            }
            return _now <= _end;
        }
    }
}
