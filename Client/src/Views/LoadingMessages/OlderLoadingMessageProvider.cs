/*
 * Picks a random loading text for the older-days list from a fixed set.
 */
using System;

namespace Client.Views.LoadingMessages
{
    public class OlderLoadingMessageProvider : ILoadingMessageProvider
    {
        /// <summary>
        /// Shared by all instances and seeded once when the class initializes.
        /// </summary>
        static readonly Random _random = new Random();

        static readonly string[] _messages = new[]
                                                 {
                                                     "正在加载更早的图片..",
                                                     "你离开了一段时间吗? 让我们看看你错过了什么..",
                                                     "它需要一些时间来加载..",
                                                     "有时候越旧的越好, 对吗?..",
                                                     "你不喜欢今天的图片吗?",
                                                     "好吧, 让我们来看看前几天有什么..",
                                                 };

        public string GetMessage()
        {
            // Next(Length) returns 0 to Length − 1, so with six messages the index is 0 to 5.
            return _messages[_random.Next(_messages.Length)];
        }
    }
}
