using MIDEFEN.Repository;
using Mana.Repository.PlayerData;

namespace Mana.Service.Tutorial
{
	/// <summary>
	/// Keeps the first-play tutorial step in the player data, so that the server holds how far the
	/// tutorial battles have come.
	/// </summary>
	public class TutorialProgressService
	{
		/// <summary>
		/// The progress key under which the first-play step is stored.
		/// </summary>
		public const string TUTORIAL_STEP_KEY = "TUTORIAL_STEP";

		private readonly UserTutorialProgressRepository _repository = new UserTutorialProgressRepository();

		/// <summary>
		/// Registers the step with the transaction: the entry of the step key is updated, or a new
		/// one is added.
		/// </summary>
		public void StoreTutorialStep(IStorableDaoTransaction tx, int tutorialStep)
		{
			var model = _repository.CreateByProgressKey(TUTORIAL_STEP_KEY);
			model.SetIntValue(tutorialStep);
			_repository.Store(model, tx);
		}
	}
}
