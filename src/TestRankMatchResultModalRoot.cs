/*
 * Previews the rank match battle result modal, using an instance in the scene as a settings
 * template. Start creates three singletons and loads the common sound effect and BGM banks in
 * sequence. Each ShowModal hides the template, replaces any earlier spawned modal and copies the
 * template's Pattern and IsEloRateSupported to the new one. It then shows the modal and opens its
 * confirm step once the modal signals ready.
 */
using System.Linq;
using Mana;
using Mana.Framework.GameComponent;
using Mana.GameComponent;
using Mana.GameComponent.Battle.Record;
using Mana.GameComponent.Battle.UI.Result;
using Mana.GameComponent.Common.Sound;
using Mana.GameComponent.Common.UI;
using Mana.GameComponent.Common.UI.BackKey;
using Mana.GameComponent.Common.UI.TouchGuard;
using Mana.Model.Battle;
using UniRx;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class TestRankMatchResultModalRoot : GameBehaviour
{
	[SerializeField]
	private RankMatchBattleResultModal _rankMatchBattleResultModal;

	[SerializeField]
	private GameObject _rankMatchBattleResultModalPrefab;
	private RankMatchBattleResultModal _currentRankMatchBattleResultModal;

	void Start()
	{
		GameSingleton<TouchGuardManager>.CreateInstance();
		GameSingleton<BackKeyManager>.CreateInstance();
		GameSingleton<LocalizationManager>.CreateInstance();

		// The second SelectMany starts the BGM bank load only after the sound effect load emits,
		// and nothing loads until Subscribe runs.
		Observable.Return(Unit.Default)
			.SelectMany(_ => GameAudioManager.Instance.LoadBank(GameAudioManager.BankType.SE_Common.ToString()))
			.SelectMany(_ => GameAudioManager.Instance.LoadBank(GameAudioManager.BankType.BGM_Common.ToString()))
			.Subscribe(_ => { });

	}

	public void ShowModal()
	{
		// The template stays inactive and is read only for its settings.
		_rankMatchBattleResultModal.CachedGameObject.SetActive (false);

		if (_currentRankMatchBattleResultModal != null) {
			DestroyImmediate (_currentRankMatchBattleResultModal.CachedGameObject);
		}

		_currentRankMatchBattleResultModal = CommonUITools.SpawnPrefab<RankMatchBattleResultModal> (_rankMatchBattleResultModalPrefab, CachedTransform);
		// Settings are copied before Show so the new modal uses them from its first frame.
		_currentRankMatchBattleResultModal.Pattern = _rankMatchBattleResultModal.Pattern;
		_currentRankMatchBattleResultModal.IsEloRateSupported = _rankMatchBattleResultModal.IsEloRateSupported;
		_currentRankMatchBattleResultModal.Show (false, null);

		_currentRankMatchBattleResultModal.OnReadyToResultEndObservable.Subscribe (_ => {
			_currentRankMatchBattleResultModal.ShowConfirm ();
		});
	}
}
