/*
 * Wraps Resources.LoadAsync in two waiting styles: an enumerator that yields null each step until
 * the request is done and then yields the cast asset as its last item, and a Task that polls
 * isDone through TaskUtil.DelayUntil about every millisecond and can be cancelled through the
 * token source.
 */
using UnityEngine;
using System.Threading.Tasks;
using Util.Tasks;
using System.Threading;
using System.Collections.Generic;

namespace Util
{
    public static class ResourcesUtil
    {
        public static IEnumerator<T> LoadAsync<T>(string path)
            where T : UnityEngine.Object
        {
            var request = Resources.LoadAsync<T>(path);

            while (!request.isDone)
            {
                yield return null;
            }

            yield return (T)request.asset;
        }

        /// <summary>
        /// とにかくResource.LoadをAsyncでよばれたい人向け
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="path"></param>
        /// <returns></returns>
        public static async Task<T> LoadAsync<T>(string path, CancellationTokenSource cancelToken)
            where T : UnityEngine.Object
        {
            var request = Resources.LoadAsync<T>(path);
            await TaskUtil.DelayUntil(() => request.isDone, cancelToken);
            return (T)request.asset;
        }
    }
}
