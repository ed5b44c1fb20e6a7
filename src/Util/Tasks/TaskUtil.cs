/*
 * Polling helpers for async waits: DelayUntil checks its predicate, then waits about one
 * millisecond through Delay, which throws OperationCanceledException once the token source is
 * cancelled.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Util.Tasks
{
    public static class TaskUtil
    {
        /// <summary>
        /// 指定ミリ秒待機し、キャンセルされていたら例外を投げる
        /// </summary>
        /// <param name="cancelTokenSource"></param>
        /// <param name="ms"></param>
        /// <returns></returns>
        public static async Task Delay(CancellationTokenSource cancelTokenSource, int ms = 1)
        {
            await Task.Delay(ms);
            // Cancellation is checked only after the wait, so it is noticed up to one delay late.
            cancelTokenSource.Token.ThrowIfCancellationRequested();
        }

        /// <summary>
        /// 終了条件を満たすまで待機する
        /// </summary>
        /// <param name="isEnd"></param>
        /// <param name="cancelTokenSource"></param>
        /// <returns></returns>
        public static async Task DelayUntil(Func<bool> isEnd, CancellationTokenSource cancelTokenSource)
        {
            // An already-true condition returns at once, without any delay or cancellation check.
            while (!isEnd())
            {
                await Delay(cancelTokenSource, 1);
            }
        }
    }
}
