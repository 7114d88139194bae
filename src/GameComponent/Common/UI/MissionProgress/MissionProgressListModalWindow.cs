/*
 * Mission progress list modal. Initialize loads the navigation character image with a fixed ID
 * from Config, then runs the base setup. CreateMissionList spawns a mission list container under
 * the base transform. It fills the container from the user mission model with an optional guardian
 * and title, then switches it to the list-window layout. Each CreateMissionList call spawns a new
 * container.
 */
using Mana.Framework.GameComponent;
using Mana.GameComponent.Common.UI.BackKey;
using Mana.GameComponent.Gacha.UI;
using Mana.Model;
using Mana.Model.MasterData;
using Mana.Model.PlayerData;
using Mana.Resource;
using UnityEngine;
using UnityEngine.UI;

namespace Mana.GameComponent.Common.UI.MissionProgress
{
	/// <summary>
	/// ミッションデイリー、ウイークリーリスト画面
	/// </summary>
	public class MissionProgressListModalWindow : ModalWindow
	{

		/// <summary>
		/// ミッションデイリーリストコンテンツ
		/// </summary>
		[SerializeField]
		private GameObject _missionContentContainerPrefab;
		[SerializeField]
		private Transform _modalWindowBaseTransform;

		/// <summary>
		/// キャラクター立ち絵
		/// </summary>
		[SerializeField]
		private RawImage _characterImage;

		/// <summary>
		/// 決められた仕様で初期化
		/// </summary>
		public void Initialize()
		{
			_characterImage.texture = TeldaRel.Singleton<ResourceManager>.Instance.LoadTexture<Texture>(ResourceManager.TextureType.CharacterStage, Config.DEFAULT_NAVIGATION_CHARA_ID);
			base.Initialize();
		}

		/// <summary>
		/// ミッション内容生成
		/// </summary>
		/// <param name="userMissionModel">必要なデータ内容</param>
		/// <param name="rewardNum">報酬数</param>
		/// <param name="guardianModel">ガーディアン</param>
		/// <param name="titleModel">称号</param>
		public void CreateMissionList(UserMissionModel userMissionModel, int rewardNum, GuardianModel guardianModel = null, TitleModel titleModel = null)
		{
			// Pool から、ミッションデイリーリストコンテンツ を出してくる
			MissionListContainer _missionListContainerClone = CommonUITools.SpawnPrefab<MissionListContainer>
			(
				_missionContentContainerPrefab,
				_modalWindowBaseTransform,
				true
			);
			// 情報を入れて、ミッション内容を更新する
			_missionListContainerClone.UpdateMission(userMissionModel, rewardNum, guardianModel, titleModel);
			// リスト画面用の表示に切り替える
			_missionListContainerClone.ToBeProgressListWindowView();
		}
	}
}
