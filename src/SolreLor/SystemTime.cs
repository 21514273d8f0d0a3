/*
 * Keeps an estimate of server time in Unix milliseconds and converts timestamps to calendar values
 * and display strings. Setting ServerTime records the client clock at that moment, and reading it
 * adds the client time elapsed since then, so it advances without further syncs. Until a positive
 * value is set, it reads as 0. ConvertUTCDatetime and ConvertDateTimeToUTC both measure from the
 * Unix epoch expressed in local time, so calendar results follow the device's time zone. Most
 * formatters take seconds and multiply by 1000 unless isMilliSeconds is true.
 */
using UnityEngine;
using System.Text;
using System;

namespace SolreLor
{
    public class SystemTime : TSingleton<SystemTime>
    {
        //一周内包含的天数
        public const long DAYS_PER_WEEK = 7;

        //一个月中最大的天数
        public const long MAX_DAYS_PER_MONTH = 31;

        //一分钟包含多少秒
        public const long SECONDS_PER_MIN = 60;

        //一小时包含多少秒
        public const long SECONDS_PER_HOUR = 60 * 60;

        //一天包含多少秒
        public const long SECONDS_PER_DAY = 24 * 60 * 60;

        //一周包含多少秒
        public const long SECONDS_PER_WEEK = 7 * 24 * 60 * 60;

        //一秒包含多少毫秒
        public const long MILLISECONDS_PER_SECOND = 1000;

        //一秒包含多少微秒
        public const long MICROSECONDS_PER_SECOND = 1000 * 1000;

        //100纳秒的单位的个数
        public const long TICKS_PER_SECOND = 10000000;

        //服务器的时间
        private long m_ServerTime;

        //客户端获取的当前的时间
        private long m_ClientTime;

        //计时的基准时间
        private DateTime m_BeginTime;

        //服务器时间
        public long ServerTime
        {
            get
            {
                // Zero or negative means not yet synced. Otherwise, if it was set to 1,000,000
                // when the client read 400,000, a client reading of 405,000 gives 1,005,000.
                if (m_ServerTime <= 0)
                {
                    return 0;
                }

                return m_ServerTime + ConvertDateTimeToUTC(DateTime.Now) - m_ClientTime;
            }
            set
            {
                // Resetting the client reference ties the new value to this moment; otherwise
                // elapsed time would count from an older reference.
                m_ServerTime = value;
                _ResetClientTime();
            }
        }

        public long ClientTime
        {
            get { return m_ClientTime; }
        }

        /// <summary>
        /// Truncates to whole seconds and adds one, so 3,500 ms gives 4 and an unsynced clock gives
        /// 1.
        /// </summary>
        public long ServerTimeSecond { get { return ServerTime / MILLISECONDS_PER_SECOND + 1; } }

        /// <summary>
        /// 以秒设置服务器时间
        /// </summary>
        /// <param name="second"></param>
        public void SetServerTimeSecond(long second)
        {
            ServerTime = second * MILLISECONDS_PER_SECOND;
        }

        //根据启动游戏到现在的秒数差得到当前时间
        public long GetServerTimeNow()
        {
            // ServerTime already includes client time elapsed since the last sync, in milliseconds.
            return TSingleton<SystemTime>.Singleton.ServerTime;
        }

        //计算毫秒数
        public long GetMilliSeconds()
        {
            // Time since construction. One tick is 100 ns, so 25,000,000 ticks give 2,500 ms;
            // multiplying before dividing keeps sub-second precision.
            long lTickDif = (DateTime.Now.Ticks - m_BeginTime.Ticks);
            return (MILLISECONDS_PER_SECOND * lTickDif) / TICKS_PER_SECOND;
        }

        //计算微秒数
        public long GetMicroSeconds()
        {
            long lTickDif = (DateTime.Now.Ticks - m_BeginTime.Ticks);
            return (MICROSECONDS_PER_SECOND * lTickDif) / TICKS_PER_SECOND;
        }

        //constructor
        public SystemTime()
        {
            // Clears all state, then takes the current client time as reference; ServerTime stays
            // 0 until set.
            _ResetTime();

            m_ClientTime = ConvertDateTimeToUTC(DateTime.Now);
        }

        private void _ResetTime()
        {
            m_ServerTime = 0;
            m_ClientTime = 0;
            m_BeginTime = DateTime.Now;
        }

        private void _ResetClientTime()
        {
            m_ClientTime = ConvertDateTimeToUTC(DateTime.Now);
        }

        public bool IsTheSameDay(long time)
        {
            // Compares against the device's current clock, not ServerTime.
            int first = GetDateInt(this.ConvertDateTimeToUTC(DateTime.Now));
            int second = GetDateInt(time);
            return first == second;
        }

        //判断两个时间戳是不是同一天
        public bool IsTheSameDay(long first, long second)
        {
            return GetDateInt(first) == GetDateInt(second);
        }

        //判断两个时间戳是不是同一天(添加偏移量，用于处理刷新时间)
        public bool IsTheSameDay(long first, long second, long delta)
        {
            // Shifting both stamps moves the day boundary. With a delta of minus five hours in
            // milliseconds, 04:00 counts as the previous day, so the day turns at 05:00.
            return GetDateInt(first + delta) == GetDateInt(second + delta);
        }

        /// <summary>
        /// 获取UTC时间戳的日期整数为yyyy年MM月dd日
        /// </summary>
        public int GetDateInt(long utc)
        {
            // Packs the local calendar day as year*10000 + month*100 + day, so month 3 day 5 gives
            // year*10000 + 305; the values sort in date order.
            DateTime dateTime = ConvertUTCDatetime(utc);
            return (dateTime.Year) * 10000 + dateTime.Month * 100 + dateTime.Day;
        }

        //获取utc对应的零时时间戳
        public long GetZeroTime( long utc )
        {
            // Works in milliseconds and subtracts the local hour, minute and second of utc to step
            // back toward the start of that local day.
            DateTime dateTime = ConvertUTCDatetime(utc);
            //把从0点到现在的秒数扣了
            utc -= dateTime.Hour * SECONDS_PER_HOUR * MILLISECONDS_PER_SECOND;
            utc -= dateTime.Minute * SECONDS_PER_MIN * MILLISECONDS_PER_SECOND;
            utc -= dateTime.Second * MILLISECONDS_PER_SECOND;
            return utc;
        }

        public int GetCurrentDateInt()
        {
            return this.GetDateInt(this.ServerTime);
        }

        //UTC时间戳转换yyyy-MM-dd HH:mm:ss:ms格式
        public static DateTime ConvertUTCDatetime(long utc)
        {
            // The 1970-01-01 value is treated as UTC and shifted to local time, so adding the
            // stamp gives a local wall-clock DateTime.
            DateTime d = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));
            d = d.AddMilliseconds(utc);
            return d;
        }

        //UTC时间戳转换yyyy年MM月dd日格式
        public string ConvertUTCToDatetimeStr(long utc, bool isMilliSeconds = false)
        {
            if (isMilliSeconds == false)
            {
                utc = utc * MILLISECONDS_PER_SECOND;
            }
            DateTime time = ConvertUTCDatetime(utc);
            return string.Format("{0}年{1:D2}月{2:D2}日", time.Year, time.Month, time.Day);
        }

        //UTC时间戳转换MM月dd日 HH:mm格式
        public string ConvertUTCToStr(long utc, bool isMilliSeconds = false)
        {
            if (isMilliSeconds == false)
            {
                utc = utc * MILLISECONDS_PER_SECOND;
            }
            DateTime time = ConvertUTCDatetime(utc);
            return string.Format("{0:D2}月{1:D2}日 {2:D2}:{3:D2}", time.Month, time.Day, time.Hour, time.Minute);
        }
        //UTC时间戳转换yy/MM/dd:HH:mm格式
        public string ConvertUTCToDataAndTime(long utc, bool isMilliSeconds = false)
        {
            if (isMilliSeconds == false)
            {
                utc = utc * MILLISECONDS_PER_SECOND;
            }
            DateTime time = ConvertUTCDatetime(utc);
            return string.Format("{0:D2}/{1:D2}/{2:D2} {3:D2}:{4:D2}", time.Year, time.Month, time.Day, time.Hour, time.Minute);
        }

        //UTC时间戳转换MM/dd格式
        public string ConvertUTCToMonthAndDayStr(long utc, bool isMilliSeconds = false)
        {
            if (isMilliSeconds == false)
            {
                utc = utc * MILLISECONDS_PER_SECOND;
            }
            DateTime time = ConvertUTCDatetime(utc);
            return string.Format("{0:D2}/{1:D2}", time.Month, time.Day);
        }

        //C#时间转化为UTC毫秒时间戳
        public long ConvertDateTimeToUTC(DateTime time)
        {
            DateTime dzero = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));
            // Inverse of ConvertUTCDatetime: a local DateTime minus the local epoch gives Unix
            // milliseconds, with the fraction cut off by the cast.
            return (long)(time - dzero).TotalMilliseconds;
        }

        /// <summary>
        /// 获取UTC毫秒时间戳中星期几
        /// </summary>
        public int GetDayOfWeek(long utc)
        {
            DateTime dateTime = ConvertUTCDatetime(utc);
            // Remaps Sunday from 0 to 7, so weeks run from Monday 1 to Sunday 7.
            if( (int)dateTime.DayOfWeek == 0 )
            {
                return 7;
            }
            return (int)dateTime.DayOfWeek;
        }

        /// <summary>
        /// 获取UTC毫秒时间戳中月的天数
        /// </summary>
        public int DaysInMonth(long utc)
        {
            DateTime dateTime = ConvertUTCDatetime(utc);

            return DateTime.DaysInMonth(dateTime.Year, dateTime.Month);
        }

        //获取现在跟这个时间间隔天数
        public int BetweenDaysWithCurrent(long utc)
        {
            // Whole days from utc to now on the server clock, truncated toward zero: 1.9 days
            // gives 1, and a future utc gives zero or a negative count.
            long interval = this.ServerTime - utc;
            return (int)(interval / MILLISECONDS_PER_SECOND / SECONDS_PER_DAY);
        }

        /// <summary>
        /// 获取UTC毫秒时间戳指定月份的第几周 补偿方式
        /// </summary>
        public int GetWeekOfMonth(long utc)
        {
            // Week 1 runs from the 1st to the first Sunday, and later weeks run Monday to Sunday.
            // For day 10 with the 1st on Wednesday (3), supVal is 5 and temp is 5, giving 0 + 1 +
            // 1 = 2, while days 1 to 5 give week 1. With the 1st on Monday, supVal is 0 and day 8
            // gives 1 + 1 + 0 = 2.
            int day = this.GetDateInt(utc) % 100; //1-30
            long toFirstDay = (day - 1) * SECONDS_PER_DAY*MILLISECONDS_PER_SECOND;
            long firstDay = utc - toFirstDay;//这个月的第一天
            int dayOfWeek = this.GetDayOfWeek(firstDay);//计算这个月第一天是星期几
            int supVal = 0;//补充值
            if (dayOfWeek != 1)
            {
                supVal = 7 - dayOfWeek + 1;//第一周最后不足一周的以补充值补偿
            }

            int temp = day - supVal;
            if (temp <= 0)
            {
                return 1;
            }
            int leftVal = (temp%7 == 0 ? 0 : 1);
            int supWeek = (0 < supVal ? 1 : 0);
            return temp / 7 + leftVal + supWeek;
        }

        public static string GetTimeFormat(long time)
        {
            // Splits a seconds count with unbounded hours, so 3,725 gives 01:02:05 and 90,000
            // gives 25:00:00.
            return string.Format("{0:D2}:{1:D2}:{2:D2}",
                time / SECONDS_PER_HOUR,
                (time % SECONDS_PER_HOUR) / SECONDS_PER_MIN,
                (time % SECONDS_PER_HOUR) % SECONDS_PER_MIN);
        }

        public static string GetTimeHAndMFormat(long time, bool isMilliSeconds = false)
        {
            if (isMilliSeconds == false)
            {
                time = time * MILLISECONDS_PER_SECOND;
            }
            // Local time of day of a timestamp.
            DateTime times = ConvertUTCDatetime(time);
            return string.Format("{0:D2}:{1:D2}",
                times.Hour,
                times.Minute);
        }

        //时: 分: 秒
        public static string GetTimeFormatHideHour(long time, bool isMilliSeconds = false)
        {
            // Here isMilliSeconds divides down to seconds instead of multiplying up.
            if (isMilliSeconds)
            {
                time /= MILLISECONDS_PER_SECOND;

            }
            // Hours appear only from 3,600 s up, so 125 gives 02:05 and 3,725 gives 01:02:05.
            if (time / SECONDS_PER_HOUR > 0)
                return string.Format("{0:D2}:{1:D2}:{2:D2}",
                    time / SECONDS_PER_HOUR,
                    (time % SECONDS_PER_HOUR) / SECONDS_PER_MIN,
                    (time % SECONDS_PER_HOUR) % SECONDS_PER_MIN);
            else
            {
                return string.Format("{0:D2}:{1:D2}",
                    (time % SECONDS_PER_HOUR) / SECONDS_PER_MIN,
                    (time % SECONDS_PER_HOUR) % SECONDS_PER_MIN);
            }
        }

        //  时分钟秒格式中文
        //  XX小时XX分XX秒
        public static string GetTimeFormatByCN(long time)
        {
            // For example, 65 s gives 01分05秒 and 5 s gives 05秒.
            var hour = time / SECONDS_PER_HOUR;//计算整小时数
            var min = time % SECONDS_PER_HOUR / SECONDS_PER_MIN; //计算整分钟数
            var sec = time % SECONDS_PER_HOUR % SECONDS_PER_MIN; //计算余数秒数
            if (hour == 0)//不足一小时，不显示小时
            {
                if (min == 0) //不足一分钟，不显示分钟
                {
                    return string.Format("{0:D2}秒", sec);
                }
                else
                {
                    return string.Format("{0:D2}分{1:D2}秒", min, sec);
                }
            }
            else
            {
                return string.Format("{0:D2}小时{1:D2}分{2:D2}秒", hour, min, sec);
            }
        }

        public static string GetTimeMinFormat(long time)
        {
            // Minutes are not capped at 59, so 3,700 s gives 61:40.
            return string.Format("{0:D2}:{1:D2}", time / SECONDS_PER_MIN, time % SECONDS_PER_MIN);
        }

        //获取UTC时间戳的时间部分，格式为h小时m分钟s秒
        public static string GetStaticTimeFormat(long totalSecond)
        {
            // Zero parts are skipped, so 3,605 gives 1小时5秒钟 and 0 gives an empty string.
            StringBuilder strBuilder = new StringBuilder();
            //获取小时，不足一小时不显示
            long hNumber = totalSecond / SECONDS_PER_HOUR;
            if (hNumber > 0)
            {
                strBuilder.AppendFormat("{0}小时", hNumber);
            }
            long mNumber = (totalSecond - (hNumber * SECONDS_PER_HOUR)) / SECONDS_PER_MIN;
            if (mNumber > 0)
            {
                strBuilder.AppendFormat("{0}分钟", mNumber);
            }
            long sNumber = totalSecond - (hNumber * SECONDS_PER_HOUR) - (mNumber * SECONDS_PER_MIN);
            if (sNumber > 0)
            {
                strBuilder.AppendFormat("{0}秒钟", sNumber);
            }
            return strBuilder.ToString();
        }

        public static string GetDateByFormat(long utc, string format)
        {
            // utc is in milliseconds, and format is a .NET DateTime format string applied to local
            // time.
            var time = ConvertUTCDatetime(utc);
            return time.ToString(format);
        }

        /// <summary>
        /// 解析已知日期
        /// </summary>
        public long ParseDate(string date)
        {
            // An empty string or "-1" returns -1. A string with no '-' is taken as a time of day
            // and prefixed with the current server-calendar date, so "12:30" means 12:30 today.
            // The parsed local time is then shifted by the server-minus-client offset. Unparseable
            // text makes DateTime.Parse throw FormatException.
            if (string.IsNullOrEmpty(date) || date.Equals("-1"))
            {
                return -1;
            }

            var serverTime = this.ServerTime;
            var clientTime = this.ConvertDateTimeToUTC(DateTime.Now);//客户端系统时间
            var deltaTime = serverTime - clientTime;
            string currentDate = string.Empty;
            if (!date.Contains("-"))
            {
                var currentDateInt = this.GetDateInt(serverTime);
                var day = currentDateInt % 100;
                var year = currentDateInt / 10000;
                var month = (currentDateInt / 100) % 100;
                currentDate = StringUtils.LinkText(year.ToString(), "-", month.ToString(), "-", day.ToString(), " ");

            }

            DateTime dt = DateTime.Parse(currentDate + date);
            return this.ConvertDateTimeToUTC(dt) + deltaTime;
        }
    }
}
