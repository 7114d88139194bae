/*
 * Arena version of the result modal, shown in two steps. Show stores the guide emotion, text and
 * voice names, hides the confirm area, opens the modal and hooks onOpened so that it signals the
 * ready subject. ShowConfirm then reveals the confirm area, spawns the guide character and plays
 * the stored emotion and voice. ClickNextButton, reached through the button or the back key,
 * removes that back key and raises onBackClicked with false.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Mana.Framework.GameComponent;
using Mana.GameComponent.Common.UI;
using Mana.GameComponent.Common.UI.BackKey;
using Mana.GameComponent.Common.UI.TouchGuard;
using Mana.GameComponent.Common.Sound;
using Mana.Library.Animation;
using Mana.Model.MasterData;
using Mana.Model.Profile;
using UniRx;

namespace Mana.GameComponent.Battle.UI.Result
{
    /// <summary>
    /// バトルリザルトページ.<br />
    /// バトルシーン初期化タイミングで生成される。
    /// </summary>
    public class ArenaBattleResultModal : AbstractBattleResultModal
    {
		/// <summary>
		/// It starts with an empty handler so it can be raised without a null check.
		/// </summary>
		public event Action<bool> onBackClicked = (bool _) => {};

        [SerializeField]
        AnimatorHandler _confirmAreaHandler;

        [SerializeField]
        GameObject _arenaGuideCharaEmotionPrefab;

        [SerializeField]
        Transform _arenaGuideCharaEmotionParentTransform;

        [SerializeField]
        Text _guideText;

        string _emotionName;
        string _guideTextString;
        string _soundEventName;

        #region public function

        public void Show(string emotionName, string guideText, string soundEventName)
        {
            _emotionName = emotionName;
            _guideTextString = guideText;
            _soundEventName = soundEventName;
            // Kept hidden until ShowConfirm turns it back on.
            _confirmAreaHandler.CachedGameObject.SetActive(false);
            this.Show();
			onOpened += () => { _onReadyToResultEndSubject.OnNext(Unit.Default); };
        }

        /// <summary>
        /// 確認Windowを表示
        /// </summary>
        public override void ShowConfirm()
        {
            // The back key is routed to the same handler as the next button, and ClickNextButton
            // unregisters it.
            _backKeySeq = GameSingleton<BackKeyManager>.Instance.SetBaseBackKey(ClickNextButton);

            GameSingleton<TouchGuardManager>.Instance.Clear();
            GameAudioManager.Instance.PlaySE(GameAudioManager.BankType.SE_Common, "af_btl_result_tapnext");
            _confirmAreaHandler.CachedGameObject.SetActive(true);

            var emotionHandler = CommonUITools.SpawnPrefab<AnimatorHandler>(_arenaGuideCharaEmotionPrefab, _arenaGuideCharaEmotionParentTransform, true);
            // The voice waits for the emotion animation's next point instead of playing at spawn.
            emotionHandler.PlayWithNext(_emotionName, () => {
                GameAudioManager.Instance.PlayVoice(GameAudioManager.BankType.VOICE_Common, _soundEventName);
            });

            _guideText.text = _guideTextString;
        }

        public void ClickNextButton()
        {
			GameSingleton<BackKeyManager>.Instance.RemoveIfContains(_backKeySeq);
			onBackClicked(false);
        }
        #endregion
    }
}
