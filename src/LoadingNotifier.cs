/*
 * A UniRx ScheduledNotifier specialised to loading statuses, which are shared preset instances
 * each holding a text key rather than display text. Only code inside the class can set a key.
 */
using Mana.Framework.Lozalization;
using UniRx;

namespace Mana
{
    public class LoadingNotifier : ScheduledNotifier<LoadingNotifier.LoadingStatus>
    {
        public class LoadingStatus
        {
            public string TextKey { get; private set; }

            public static LoadingStatus Login = new LoadingStatus { TextKey = "LOADING_STATUS_LOGIN" };
            public static LoadingStatus Loading = new LoadingStatus { TextKey = "LOADING_STATUS_LOADING" };
            public static LoadingStatus GetData = new LoadingStatus { TextKey = "LOADING_STATUS_GET_DATA" };
            public static LoadingStatus Connecting = new LoadingStatus { TextKey = "LOADING_STATUS_CONNECTING" };
            public static LoadingStatus WaitingOthers = new LoadingStatus { TextKey = "LOADING_STATUS_WAITING_OTHERS" };
        }
    }
}
