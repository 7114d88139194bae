/*
 * Runs the login or startup flow as an observable. After login it keeps the resulting context so
 * that LoginPlayerId and IsLoggedIn can be read. Startup leaves no context behind, so those
 * properties still assert after it.
 */
using UniRx;

namespace Mana.Framework.Login
{
    public class LoginManager : GameComponent.GameSingleton<LoginManager>
    {
        LoginContext _context;

        public int LoginPlayerId
        {
            get
            {
                MANA_ASSERT.IsNotNull(_context, "ログイン処理が完了していない状態でLoginPlayerIdを参照しようとしました。");
                return _context.LoginPlayerId;
            }
        }

        public bool IsLoggedIn
        {
            get
            {
                MANA_ASSERT.IsNotNull(_context, "ログイン処理が完了していない状態でIsLoggedInを参照しようとしました。");
                return _context.IsLoggedIn;
            }
        }

        public IObservable<Unit> ExecuteLogin(IProgress<LoadingNotifier.LoadingStatus> loadingReporter)
        {
            // Do runs _DoneLogin for each context the login emits before the value is reduced to
            // Unit. Subscribers therefore see completion only after the context and the player id
            // setting are stored.
            return new LoginProcess().Execute(loadingReporter)
                .Do(_DoneLogin)
                .AsUnitObservable();
        }

        /// <summary>
        /// ログインなしでサーバーからデータを取得する
        /// </summary>
        public IObservable<Unit> ExecuteStartup(IProgress<LoadingNotifier.LoadingStatus> loadingReporter)
        {
            return new StartupProcess().Execute(loadingReporter)
                .AsUnitObservable();
        }

        private void _DoneLogin(LoginContext context)
        {
            _context = context;
            SakashoLoginSetting.PlayerId = (uint)context.LoginPlayerId;
        }
    }
}
