// Stand-in for the Google Play Games plugin: Activate puts it behind Unity's Social (the Social
// stand-in), and the plugin types that src/GooglePlayGames/Native builds on.
using System;
using UnityEngine;

namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        public static PlayGamesPlatform Instance { get; private set; }
        public static PlayGamesPlatform Activate() { return Instance = Instance ?? new PlayGamesPlatform(); }
    }
}

namespace GooglePlayGames.BasicApi
{
    public interface OnStateLoadedListener { }

    public interface AppStateClient
    {
        void LoadState(int slot, OnStateLoadedListener listener);
        void UpdateState(int slot, byte[] data, OnStateLoadedListener listener);
    }
}

namespace GooglePlayGames.OurUtils
{
    public static class Misc
    {
        public static T CheckNotNull<T>(T value)
        {
            if (value == null) throw new ArgumentNullException();
            return value;
        }
    }
}
