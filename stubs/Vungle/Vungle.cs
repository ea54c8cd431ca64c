// Stand-in for the Vungle video ads plugin: a video that plays through and reports being watched.
using System;
using UnityEngine;

public static class Vungle
{
    public static event Action onAdStartedEvent, onAdEndedEvent, onCachedAdAvailableEvent;
    public static event Action<double, double> onAdViewedEvent;

    public static void init(string appId, string platform) { if (onCachedAdAvailableEvent != null) onCachedAdAvailableEvent(); }
    public static void clearCache() { }

    public static void playAd(bool incentivized, string user, int orientation)
    {
        const double length = 15;
        if (onAdStartedEvent != null) onAdStartedEvent();
        if (onAdViewedEvent != null) onAdViewedEvent(length, length);
        if (onAdEndedEvent != null) onAdEndedEvent();
    }
}
