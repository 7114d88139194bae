using Mana.Framework.GameComponent;
using Mana.GameComponent.Common;
using Mana.GameComponent.Common.UI.BackKey;
using Mana.GameComponent.Gacha.Controller;
using Mana.Library;
using static Mana.Model.Config;
using Mana.Model.Gacha;
using Mana.Resource;
using Mana.Scene;
using UnityEngine;
using Mana.Model.PlayerData;
using TeldaRel;

namespace Mana.GameComponent.Gacha
{
	/// <summary>
	/// 基底ガシャ状態
	/// </summary>
	public class GachaStateBase : ManaState
	{
		protected GachaRoot _gachaRoot;
		protected GachaSceneController _gachaSceneController;

		public GachaSceneController GachaSceneController
		{
			get
			{
				return _gachaSceneController;
			}
		}

		/// <summary>
		/// Requires GachaRoot on the same object and a scene GachaSceneController. Subclasses must
		/// call this before using either.
		/// </summary>
		protected override void _OnInitialize()
		{
			base._OnInitialize();
			_gachaRoot = GetComponent<GachaRoot>();
			_gachaSceneController = SceneSingleton<GachaSceneController>.Instance;
		}
	}
}
