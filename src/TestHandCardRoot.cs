/*
 * Start initializes the card detail panel after the base scene start. Each OnPressed initializes
 * the scene's hand card with a fixed card ID and shows its detail panel.
 */
using UnityEngine;
using Mana.GameComponent.Battle.UI.BattleCardDetail;
using Mana.GameComponent.Battle.UI.Hand;

public class TestHandCardRoot : global::Mana.Scene.SceneRoot
{

	[SerializeField] private CardDetailPanel       _handCardDetail;
	[SerializeField] private SelfHandCard          _selfHandCard;


	protected override void Start()
	{
		base.Start();
		_handCardDetail.Initialize();
	}

	public void OnPressed()
	{
		uint cardId = 111104;
		_selfHandCard.Initialize(0, cardId);
		_handCardDetail.ShowHandCardDetail(_selfHandCard, false);
	}
}
