/*
 * Picks a random loading message that suits the current local time of day. A table lists the start
 * times, each with its own pool of messages. Each window runs from one entry's start to the next
 * entry's start, and the last pool covers the span around midnight. The pool is looked up again on
 * every call, so the message can change as the day goes on.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Client.Views.LoadingMessages
{
    public class TodayLoadingMessageProvider : ILoadingMessageProvider
    {
        public string GetMessage()
        {
            // Time elapsed since local midnight, e.g. 08:30 gives 8.5 hours.
            var offset = DateTime.Now.Subtract(DateTime.Today);

            var items = _messages.Pairwise().ToArray();
            // Start is inclusive and end exclusive. For example, 8.5 hours matches the 7 to 11
            // window, giving the morning pool, and exactly 18:00 matches 18 to 21, giving the
            // evening pool rather than the afternoon one.
            var result = items.FirstOrDefault(x => x.Item1.Item1 <= offset && offset < x.Item2.Item1);

            // Outside every pair (before 01:00, or from the start of the last entry onward) it is
            // the last entry's window, which runs past midnight up to the first entry's start.
            var messages = result != null ? result.Item1.Item2 : _messages[_messages.Length - 1].Item2;
            // Random.Next(n) returns a value from 0 to n-1, so the index is always in range.
            // Because some pools hold the same entry twice, that entry is twice as likely to be
            // picked.
            return messages[_random.Next(messages.Length)];
        }

        /// <summary>
        /// One shared instance gives a continuing sequence across calls, where new instances
        /// created in quick succession could get the same time-based seed.
        /// </summary>
        private static readonly Random _random = new Random();

        /// <summary>
        /// Pool for the window from 01:00 to 03:00.
        /// </summary>
        private static readonly string[] _lateNightMessages = new[]
                                                                  {
                                                                      "今夜无眠?",

                                                                      "正在加载今天的图片..",

                                                                      "正在加载今天的图片..",

                                                                      "晚上好.",

                                                                      "哇, 现在已经很晚了..",
                                                                  };

        /// <summary>
        /// Pool for the window from 03:00 to 07:00.
        /// </summary>
        private static readonly string[] _veryLateNightMessages = new[]
                                                                      {
                                                                          "正在加载今天的图片..",

                                                                          "你是起来的很早, 还是现在才上床睡觉?",

                                                                          "你懂的, 有时候晚点睡觉会更好..",

                                                                          "正在加载今晚的图片..",

                                                                          "聚会?",

                                                                          "今夜无眠?",
                                                                      };

        /// <summary>
        /// Pool for the window from 07:00 to 11:00.
        /// </summary>
        private static readonly string[] _morningMessages = new[]
                                                                {
                                                                    "早上好.",

                                                                    "新的起点!",

                                                                    "今天祝你好运!",

                                                                    "正在加载今天的图片..",

                                                                    "你好.",

                                                                    "早上好.",
                                                                };

        /// <summary>
        /// Pool for the window from 11:00 to 12:30.
        /// </summary>
        private static readonly string[] _lunchMessages = new[]
                                                              {
                                                                  "午餐时间!",

                                                                  "你好.",

                                                                  "正在加载今天的图片..",

                                                                  "保持冷静, 等待图片下载.",
                                                              };

        /// <summary>
        /// Pool for the window from 12:30 to 18:00.
        /// </summary>
        private static readonly string[] _afternoonMessages = new[]
                                                                  {
                                                                      "有些人喜欢白天小睡一会.",
                                                                      "嘿, 你好!",

                                                                      "下午好.",

                                                                      "你好.",

                                                                      "正在加载今天的图片..",
                                                                  };

        /// <summary>
        /// Pool for the window from 18:00 to 21:00.
        /// </summary>
        private static readonly string[] _eveningMessages = new[]
                                                                {
                                                                    "今天很累吗?",

                                                                    "嘿, 你好!",

                                                                    "晚上好.",

                                                                    "你好.",

                                                                    "正在加载今天的图片..",
                                                                };

        /// <summary>
        /// Pool for 21:00 onward, which through the fallback in GetMessage also covers the time
        /// until 01:00.
        /// </summary>
        private static readonly string[] _earlyNightMessages = new[]
                                                                  {
                                                                      "派对时间!",
                                                                      "嘿, 你好!",

                                                                      "你好.",

                                                                      "正在加载今天的图片..",

                                                                      "当夜幕已经降临..",

                                                                      "欢迎回来.",
                                                                  };

        /// <summary>
        /// Entries must stay in ascending order of start time, because windows are formed from
        /// neighbouring entries. The field is declared after the pools because static initializers
        /// run in textual order; placed before them, it would capture null arrays.
        /// </summary>
        private static readonly Tuple<TimeSpan, string[]>[] _messages = new[]
                                                                            {
                                                                                Tuple.Create(TimeSpan.FromHours(1), 
                                                                                             _lateNightMessages),

                                                                                Tuple.Create(TimeSpan.FromHours(3), 
                                                                                             _veryLateNightMessages),

                                                                                Tuple.Create(TimeSpan.FromHours(7), 
                                                                                             _morningMessages),

                                                                                Tuple.Create(TimeSpan.FromHours(11), 
                                                                                             _lunchMessages),

                                                                                Tuple.Create(TimeSpan.FromHours(12.5), 
                                                                                             _afternoonMessages),

                                                                                Tuple.Create(TimeSpan.FromHours(18), 
                                                                                             _eveningMessages),

                                                                                Tuple.Create(TimeSpan.FromHours(21), 
                                                                                             _earlyNightMessages),
                                                                            };
    }
}
