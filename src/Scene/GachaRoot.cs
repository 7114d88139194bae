using Mana.Framework.GameComponent;
using Mana.GameComponent.Common;
using Mana.GameComponent.Common.UI.BackKey;
using Mana.GameComponent.Gacha.Controller;

namespace Mana.Scene
{
	/// <summary>
	/// Root of the gacha scene: sets up the scene controller and the state machine beside it and enters
	/// the first state (name input during the tutorial, else the showcase load). The states switch the
	/// screen's touch on and off through it and leave the footer's back button to it.
	/// </summary>
	public class GachaRoot : SceneRoot
	{
		public enum State
		{
			Init,
			Showcase,
			FreeDetail,
			GemDetail,
			CardLotList,
			Lot,
			Animation,
			Result,
			TutorialInputName,
		}

		private ManaStateMachine _stateMachine;
		private bool _isActive;
		private string _previousState;

		public ManaStateMachine StateMachine
		{
			get { return _stateMachine; }
		}

		/// <summary>
		/// The state the current one was entered from (as the states report it).
		/// </summary>
		public string PreviousState
		{
			get { return _previousState; }
		}

		public GachaSceneController GachaSceneController
		{
			get { return SceneSingleton<GachaSceneController>.Instance; }
		}

		protected override void _Initialize()
		{
			base._Initialize();

			var controller = SceneSingleton<GachaSceneController>.Instance;
			controller.Initialize();
			SetDefaultDelegate();

			_stateMachine = GetComponent<ManaStateMachine>();
			if (_stateMachine == null)
			{
				_stateMachine = GetComponentInChildren<ManaStateMachine>();
			}
			_stateMachine.Initialize();

			var sceneParam = controller.SceneParam;
			var firstState = sceneParam != null && sceneParam.IsTutorial ? State.TutorialInputName : State.Init;
			_stateMachine.Goto(firstState.ToString());
		}

		public void SetActive(bool isActive)
		{
			_isActive = isActive;
		}

		/// <summary>
		/// False while the screen changes or a draw runs: the states ignore taps then.
		/// </summary>
		public bool IsActive()
		{
			return _isActive;
		}

		public void SetPreviousState(string previousState)
		{
			_previousState = previousState;
		}

		/// <summary>
		/// The footer's back goes one screen back, its menu button to the main menu.
		/// </summary>
		public void SetDefaultDelegate()
		{
			var footer = SceneSingleton<GachaSceneController>.Instance.GachaSelectFooter;
			footer.onClickBack = OnClickBack;
			footer.onClickMenu = OnClickMenu;
		}

		/// <summary>
		/// The footer does nothing (during a draw).
		/// </summary>
		public void SetNoDelegate()
		{
			var footer = SceneSingleton<GachaSceneController>.Instance.GachaSelectFooter;
			footer.onClickBack = () => { };
			footer.onClickMenu = () => { };
		}

		/// <summary>
		/// Back from the card list goes to the detail it was opened from, from a detail or a result to the
		/// showcase, and from the showcase to the main menu. Ignored while the screen is inactive.
		/// </summary>
		public void OnClickBack()
		{
			if (!_isActive)
			{
				return;
			}
			var current = _stateMachine.CurrentState != null ? _stateMachine.CurrentState.StateName : string.Empty;
			if (current == State.CardLotList.ToString())
			{
				var controller = SceneSingleton<GachaSceneController>.Instance;
				_stateMachine.Goto((controller.IsCurrentGachaFree() ? State.FreeDetail : State.GemDetail).ToString());
			}
			else if (current == State.Showcase.ToString())
			{
				OnClickMenu();
			}
			else
			{
				_stateMachine.Goto(State.Showcase.ToString());
			}
		}

		public void OnClickMenu()
		{
			if (!_isActive)
			{
				return;
			}
			_isActive = false;
			BackKeyManager.Instance.ClearBackKeyStack();
			SceneSwitcher.SwitchScene(Scenes.MainMenu);
		}
	}
}
