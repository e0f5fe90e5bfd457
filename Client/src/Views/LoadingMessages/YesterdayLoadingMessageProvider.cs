/*
 * Picks a random loading text for yesterday's list from a fixed set of four.
 */
using System;

namespace Client.Views.LoadingMessages
{
    public class YesterdayLoadingMessageProvider : ILoadingMessageProvider
    {
        static readonly Random _random = new Random();

        static readonly string[] _messages = new[]
                                                 {
                                                     "正在加载昨天的图片..",
                                                     "让我看看昨天的图片是什么..",
                                                     "请稍候, 我正在加载昨天的图片..",
                                                     "你错过昨天的图片了吗? 我现在正在加载它们..",
                                                 };

        public string GetMessage()
        {
            // Next(4) gives 0 to 3, so every index is in range; the static generator is shared by
            // all instances.
            return _messages[_random.Next(_messages.Length)];
        }
    }
}
