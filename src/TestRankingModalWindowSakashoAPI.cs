/*
 * The store button updates a sample ranking score model with 300, then subscribes to the heap
 * manager's flush of dirty data.
 */
using UnityEngine;
using Mana.Model.PlayerData;
using UniRx;

public class TestRankingModalWindowSakashoAPI : Mana.GameComponent.GameBehaviour {

	// Use this for initialization
	void Start () {
	}


	public void OnStoreButton()
	{
		var userRankingScoreModel = new UserRankingScoreModel("SampleRanking");
		userRankingScoreModel.Update(300f);
		TeldaRel.Transaction.HeapManager.UpdateDirtyDao()
			.Subscribe(_ =>
			{
			});
	}
}
