/*
 * Common ad contract: cache interstitials and videos, then show them with callbacks.
 */
using System;

public interface IAdsProvider
{
    void CacheInterstitial();
    bool ShowInterstitial(Action OnClosed);

    void CacheVideo();
    bool ShowVideo(Action OnFinishedWatching, Action OnClosed);
}
