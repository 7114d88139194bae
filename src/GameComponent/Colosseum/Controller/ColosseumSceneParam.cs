using Mana.Model.SceneParameter;

namespace Mana.GameComponent.Colosseum.Controller {
    //------------------------------
    /// <summary>
    /// 闘技場シーンのパラメータクラス。
    /// </summary>
    public class ColosseumSceneParam : SceneParam {

        /// <summary>
        /// 遷移先画面の状態
        /// </summary>
        public enum State {
            /// <summary>
            /// ロビー画面
            /// </summary>
            Landing,
            /// <summary>
            /// ランクマッチデッキ選択画面
            /// </summary>
            RankDeck,
            /// <summary>
            /// イベントデッキ選択画面
            /// </summary>
            EventDeck,
        }

        public ColosseumSceneParam() {
            // With no state given, the scene opens on the lobby screen.
            NextState = State.Landing;
        }

        public ColosseumSceneParam(State state) {
            NextState = state;
        }

        /// <summary>
        /// 遷移先の画面状態
        /// </summary>
        public State NextState { get; private set; }
    }
}
