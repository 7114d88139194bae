/*
 * Owns one DefaultMasterContext through a singleton and loads it in the variant for a given
 * language. Initialize moves to the main thread, loads everything unless it is already loaded,
 * then clears TransactionManagerProxy's master-update flag. That flag is cleared only when loading
 * emits a value.
 */
using System;

using TeldaRel;


using Mana.MasterContext;

using UnityEngine;

using UniRx;

namespace Mana {
	public class MasterContextMap : Singleton<MasterContextMap> {
		DefaultMasterContext _defaultMasterContext = new DefaultMasterContext();

		public static DefaultMasterContext Default { get { return Instance._defaultMasterContext; } }

		public static IObservable<Unit> Initialize(SystemLanguage language) {
			return
				Observable
				.ReturnUnit()
				.ObserveOnMainThread()
				.SelectMany( loader =>
				{
					return LoadAll(language);
				})
				.RethrowIfSakashoException()
				.Do( _ => {
					TransactionManagerProxy.Instance.OnCompletedUpdateMasterData();
				})
				.Do( _ => {
				});
		}

		private static IObservable<Unit> LoadAll(SystemLanguage language) {
			string variant = LocalizationManager.GetLanguageString(language);
			// Defer postpones the IsLoaded check until subscription, so the check reflects the
			// state at the time the chain actually runs.
			return Observable
				.Defer(
					() => (Default.IsLoaded)
					      ? Observable.ReturnUnit() as IObservable<Unit>
					      : Default.LoadAll(RawAssetHolder.Default, variant)
			);
		}

		public static void UnloadAll() {
			if (Default.IsLoaded) {
				Default.UnloadAll();
			}
		}

	}
}
