// Stand-in for the Umeng analytics SDK: an analytics service that is not here, so starting it
// only logs the key and channel.
using UnityEngine;

namespace Umeng
{
    public static class Analytics
    {
        public static void StartWithAppKeyAndChannelId(string appKey, string channelId)
        {
            Debug.Log("Umeng analytics started: appKey=" + appKey + ", channel=" + channelId);
        }
    }
}
