using System;

namespace Ixvino.Common
{
    /// <summary>
    /// 時間計算
    /// </summary>
    public static class Time
    {
        /// <summary>
        /// 兩個時間刻度之間的間隔
        /// </summary>
        /// <param name="timeTicks1">時間刻度1</param>
        /// <param name="timeTicks2">時間刻度2</param>
        /// <returns></returns>
        public static System.TimeSpan TimeSpan(long timeTicks1, long timeTicks2)
        {
            // Result is timeTicks1 minus timeTicks2, negative when the first is earlier; for
            // example 30,000,000 minus 10,000,000 ticks gives 2 seconds.
            return new System.TimeSpan(timeTicks1 - timeTicks2);
        }
    }
}
