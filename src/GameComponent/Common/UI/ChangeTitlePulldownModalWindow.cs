/*
 * Title pulldown that names each item after the title with that id, read from a repository built
 * over the default master data context.
 */
using Mana.Repository.MasterData;

namespace Mana.GameComponent.Common.UI
{
	public class ChangeTitlePulldownModalWindow : PulldownYesOrNoModalWindow
	{
		public override void Initialize()
		{
			// Built only once, so repeated Initialize calls reuse it; GetTextByItemId needs
			// Initialize to have run first.
			if (this._titleRepository == null)
			{
				this._titleRepository = new TitleRepository(MasterContextMap.Default);
			}
			base.Initialize();
		}

		public override string GetTextByItemId(uint id)
		{
			return this._titleRepository.CreateById(id).Name;
		}

		private TitleRepository _titleRepository;
	}
}
