/*
 * Previews the rank match result modal. Start creates the back key, touch guard and localization
 * singletons and loads the common sound effect bank. OnPlay creates a modal from the prefab under
 * this object and shows it.
 */
using System.Linq;
using Mana;
using Mana.Framework.GameComponent;
using Mana.GameComponent.Common.Sound;
using Mana.GameComponent.Common.UI;
using Mana.GameComponent.Common.UI.BackKey;
using Mana.GameComponent.Common.UI.TouchGuard;
using Mana.Model.Battle;
using UniRx;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class TestRankMatchMenuResultModal : MonoBehaviour
{
	public RankMatchResultModal _rankMatchResultModal;
	public GameObject _rankMatchResultModalPrefab;

	void Start()
	{
		GameSingleton<BackKeyManager>.CreateInstance();
		GameSingleton<TouchGuardManager>.CreateInstance();
		GameSingleton<LocalizationManager>.CreateInstance();

		// The bank load starts only when Subscribe runs, and the empty handler ignores its result.
		Observable.Return(Unit.Default)
			.SelectMany(_ => GameAudioManager.Instance.LoadBank(GameAudioManager.BankType.SE_Common.ToString()))
			.Subscribe(_ => { });
	}

	public void OnPlay ()
	{
		var modalObj 			=  ModalWindow.CreateModal<RankMatchResultModal>( _rankMatchResultModalPrefab, gameObject.transform );
		modalObj.Show();
	}

}
