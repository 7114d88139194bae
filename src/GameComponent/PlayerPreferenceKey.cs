namespace Mana.GameComponent
{
    /// <summary>
    /// プレイヤー設定で使用するキー
    /// </summary>
    public enum PlayerPreferenceKey
    {
        /// <summary>
        /// ガチャバナーの初回着弾フラグ.値はboolean.
        /// </summary>
        GachaBannerFirstShow = 0,
        /// <summary>
        /// プラットフォームでのサインイン済みフラグ.
        /// </summary>
        PlatformSignedIn,
        /// <summary>
        /// プラットフォームへのサインイン推奨フラグ.
        /// </summary>
        PlatformSignInRecommended,
        /// <summary>
        /// ストアのレビューフラグ.
        /// </summary>
        StoreReviewed,
        /// <summary>
        /// ストーリー内の条件レビューダイアログを開いたことを格納.
        /// </summary>
        StoryConditionReviewOpened,
        /// <summary>
        /// カード入手モーダル内の条件レビューダイアログを開いたことを格納.
        /// </summary>
        CardConditionReviewOpened,
        /// <summary>
        /// 進化素材取得ダイアログ内の条件レビューダイアログを開いたことを格納.
        /// </summary>
        RankupConditionReviewOpened,
        /// <summary>
        /// プッシュお知らせ受取設定.
        /// </summary>
        PushNotificationSettings,
        /// <summary>
        /// プッシュお知らせ受取設定のお知らせを最後に受け取った日付を格納.
        /// </summary>
        PushNotificationLastAcceptedDate,
        /// <summary>
        /// 対戦相手とのチャットを有効にするかどうか.
        /// </summary>
        BattleChatEnabled,
        /// <summary>
        /// エフェクト簡易表示・非表示設定設定
        /// </summary>
        BattleEffectSettings,
        /// <summary>
        /// 対戦中に表示するメニューの設定
        /// </summary>
        BroadcastMenuSettings,
        /// <summary>
        /// 対戦中に表示するメニューボタンの座標x
        /// </summary>
        BroadcastMenuButtonPosX,
        /// <summary>
        /// 対戦中に表示するメニューボタンの座標y
        /// </summary>
        BroadcastMenuButtonPosY,
        /// <summary>
        /// マイクを有効にするかどうか.
        /// </summary>
        MicrophoneEnabled
    }
}
