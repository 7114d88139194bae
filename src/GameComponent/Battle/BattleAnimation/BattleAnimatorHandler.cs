/*
 * Animator handler for battle effects whose public methods answer animation events by driving
 * camera shake, background visibility and screen fades through the BattleUI given to Initialize.
 * Each of these event methods returns without effect while no BattleUI is set, and reads its
 * options as key-value pairs parsed from the event's string parameter.
 */
using DG.Tweening;
using System.Collections.Generic;
using System;
using UnityEngine;
using Mana.GameComponent.Battle.Controller;
using Mana.Library.Animation;
using Mana.Model.Battle.Command;
using Mana.Model.Battle;
using Mana.Model.Card;
using Mana.Library;
using Mana.Resource;
using Mana.GameComponent.Battle.UI;
using Mana.GameComponent.Battle.UI.Field;
using Mana.GameComponent.Common.Sound;

namespace Mana.GameComponent.Battle.BattleAnimation{
	/// <summary>
	/// Battle用のAnimatorHandler
	/// </summary>
	public class BattleAnimatorHandler : AnimatorHandler {
		/// <summary>
		/// バトルUI
		/// </summary>
		protected BattleUI _battleUI;

		/// <summary>
		/// 初期化
		/// </summary>
		/// <param name="battleUI">バトルUI</param>
		public void Initialize(BattleUI battleUI) {
			_battleUI = battleUI;
		}
		
		#region カメラ制御
		/// <summary>
		/// 画面揺れを開始
		/// Animationイベントから呼び出し
		/// </summary>
		/// <param name="e">Animationイベント情報</param>
		public void StartShakeCamera(AnimationEvent e) {

			if(_battleUI == null) {
				return;
			}

			// パラメータを取得
			Dictionary<string, string> parameterList = _ParseStringParameter(e.stringParameter);

			// Animationパラメータ
			if(!parameterList.ContainsKey("Animation")) {
				return;
			}
			// The Animation value is passed unchanged as the camera controller's animation name.
			var animationName = parameterList["Animation"];

			// Animation
			_battleUI.GetCameraController().Play(animationName);
		}

		/// <summary>
		/// 画面揺れを終了
		/// Animationイベントから呼び出し
		/// </summary>
		/// <param name="e">Animationイベント情報</param>
		public void StopShakeCamera(AnimationEvent e) {

			if(_battleUI == null) {
				return;
			}

			_battleUI.GetCameraController().Stop();
		}
		#endregion

		/// <summary>
		/// 背景の表示
		/// Animationイベントから呼び出し
		/// </summary>
		/// <param name="e">Animationイベント情報</param>
		public void ShowBackground(AnimationEvent e) {
			if(_battleUI == null) {
				return;
			}

			var backgroundController = _battleUI.GetBackgroundController();
			backgroundController.ShowBackground();
		}

		/// <summary>
		/// 背景の非表示
		/// Animationイベントから呼び出し
		/// </summary>
		/// <param name="e">Animationイベント情報</param>
		public void HideBackground(AnimationEvent e) {
			if(_battleUI == null) {
				return;
			}

			var backgroundController = _battleUI.GetBackgroundController();
			backgroundController.HideBackground();
		}

		/// <summary>
		/// フェードする
		/// Animationイベントから呼び出し
		/// </summary>
		/// <param name="e">Animationイベント情報</param>
		public void Fade(AnimationEvent e) {

			if(_battleUI == null) {
				return;
			}

			// パラメータを取得
			Dictionary<string, string> parameterList = _ParseStringParameter(e.stringParameter);

			// Layer
			if(!parameterList.ContainsKey("Layer")) {
				return;
			}
			// Layer must exactly name a FadeController.ScreenType member, or Enum.Parse throws. It
			// is parsed before Color and Animation are checked, so a bad Layer throws even when
			// those keys are missing.
			var layer = (FadeController.ScreenType)Enum.Parse(typeof(FadeController.ScreenType), parameterList["Layer"]);

			// 色 
			if (!parameterList.ContainsKey("Color")) {
				return;
			}
			// Color is a six-digit hex code such as #FF8000; see _GetColorFromHexString for how
			// malformed values are handled.
			var color = _GetColorFromHexString(parameterList["Color"]);

			// 演出
			if(!parameterList.ContainsKey("Animation")) {
				return;
			}

			// フェード
			_battleUI.GetFadeController().Fade(parameterList["Animation"], color, layer);

		}


		/// <summary>
		/// HEXカラーコードからColorを生成
		/// </summary>
		/// <param name="hexString">HEXカラーコード</param>
		/// <returns>カラー</returns>
		protected Color _GetColorFromHexString(string hexString) {
			// Trims spaces, drops one leading '#' and returns black unless six characters remain.
			// Each pair is read as a hex byte and divided by 255, so #FF8000 gives red 1, green
			// 128/255 (about 0.50) and blue 0, with alpha 1 from the three-argument Color
			// constructor. Six characters that are not hex digits make Convert.ToInt32 throw.
			hexString = hexString.Trim();
			if (hexString.IndexOf('#') == 0) {
				hexString = hexString.Substring(1);
			}
			if (hexString.Length != 6) {
				return Color.black;
			}
			return new Color(Convert.ToInt32(hexString.Substring(0, 2), 16) / 255f, Convert.ToInt32(hexString.Substring(2, 2), 16) / 255f, Convert.ToInt32(hexString.Substring(4, 2), 16) / 255f);
		}
	}
}
