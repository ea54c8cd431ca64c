/*
 * Stands in as the AppStateClient where app state is not supported. The constructor stores a
 * non-null message, and both LoadState and UpdateState throw NotImplementedException carrying that
 * message.
 */
using System;
using GooglePlayGames.BasicApi;
using GooglePlayGames.OurUtils;

namespace GooglePlayGames.Native
{
    internal class UnsupportedAppStateClient : AppStateClient
    {
        private readonly string mMessage;

        internal UnsupportedAppStateClient(string message)
        {
            mMessage = Misc.CheckNotNull(message);
        }

        public void LoadState(int slot, OnStateLoadedListener listener)
        {
            throw new System.NotImplementedException(mMessage);
        }

        public void UpdateState(int slot, byte[] data, OnStateLoadedListener listener)
        {
            throw new System.NotImplementedException(mMessage);
        }
    }
}
