/*
 * Base class for ad networks used by AdsManager: subclasses load and show interstitials and
 * rewarded videos. It also keeps one pending callback per event; registering replaces the stored
 * one, and each Call method runs it at most once and then clears it, so a repeated event does
 * nothing until a new callback is registered.
 */
using System;

using UnityEngine;

public abstract class AdsProvider : MonoBehaviour, IAdsProvider
{
    #region Private Fields

    Action externalOnInterstitialClosedCalls;
    Action externalOnVideoEligibleForRewardCalls;
    Action externalOnVideoClosedCalls;

    #endregion

    #region Abstracts

    public abstract void CacheInterstitial();
    public abstract bool ShowInterstitial(Action OnClosed);

    public abstract void CacheVideo();
    public abstract bool ShowVideo(Action OnFinishedWatching, Action OnClosed);

    #endregion

    #region Protected Methods

    protected void RegisterOnInterstitialClosedCallback(Action callback)
    {
        externalOnInterstitialClosedCalls = callback;
    }

    protected void RegisterVideoEligibleCallback(Action callback)
    {
        externalOnVideoEligibleForRewardCalls = callback;
    }

    protected void RegisterVideoClosedCallback(Action callback)
    {
        externalOnVideoClosedCalls = callback;
    }

    protected void CallOnInterstitialClosed()
    {
        if(externalOnInterstitialClosedCalls != null)
        {
            externalOnInterstitialClosedCalls();
            // Cleared after the call, so the callback is one-shot; if it throws, it stays stored.
            externalOnInterstitialClosedCalls = null;
        }
    }

    protected void CallOnVideoEligible()
    {
        if(externalOnVideoEligibleForRewardCalls != null)
        {
            externalOnVideoEligibleForRewardCalls();
            externalOnVideoEligibleForRewardCalls = null;
        }
    }

    protected void CallOnVideoClosed()
    {
        if(externalOnVideoClosedCalls != null)
        {
            externalOnVideoClosedCalls();
            externalOnVideoClosedCalls = null;
        }
    }

    #endregion
}
