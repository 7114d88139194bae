/*
 * Builds a scrolling credits screen from numbered localized texts, then scrolls it on its own.
 * Each CREDIT_TEXT_n string is split on '/', and each piece becomes a section title, a role
 * header, a blank spacer, or a name under the latest role. A logo is appended last. Show resets
 * the content position and plays credit music, Update pushes the content up each frame until the
 * scroll view reaches its bottom, and Hide restores the menu music.
 */
using Mana;
using Mana.GameComponent.Common.Sound;
using Mana.GameComponent.Common.UI;
using Mana.Scene;
using System;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

namespace Mana.GameComponent.MainMenu.UI
{
	public class CreditModalWindow : ModalWindow
	{
		public void Initialize(int textNum)
		{
			base.Initialize();
			this._DeployCredits(textNum);
		}

		private void _DeployCredits(int textNum)
		{
			// Keys are 1-based: a textNum of 3 reads CREDIT_TEXT_1 through CREDIT_TEXT_3, and zero
			// or less yields only the logo.
			for (int i = 1; i <= textNum; i++)
			{
				string key = string.Format(CreditModalWindow._MESSAGE_KEY, i);
				string text = LocalizationManager.Instance.GetText(key, new object[0]);
				string[] source = text.Split(new char[]
				{
					CreditModalWindow._CREDIT_SEPARATOR
				});
				foreach (string creditText in source)
				{
					this._DeployCredit(creditText);
				}
			}
			CommonUITools.SpawnPrefab(this._logoPartsPrefab, this._baseTransform);
		}

		private void _DeployCredit(string creditText)
		{
			// A piece like "[TITLE:Staff]" yields "Staff", with the lazy .+? stopping at the first
			// closing bracket; a non-match gives an empty string, which moves on to the role
			// check.
			string titleName = Regex.Match(creditText, "(\\[TITLE:)(?<titleName>.+?)(\\])").Groups["titleName"].Value;
			if (!string.IsNullOrEmpty(titleName))
			{
				CreditTitleParts creditTitleParts = CommonUITools.SpawnPrefab<CreditTitleParts>(this._categoryPartPrefab, this._baseTransform, true);
				creditTitleParts.SetTitle(titleName);
			}
			else
			{
				string roleName = Regex.Match(creditText, "(\\[ROLE:)(?<roleName>.+?)(\\])").Groups["roleName"].Value;
				if (!string.IsNullOrEmpty(roleName))
				{
					this._lastRoleParts = CommonUITools.SpawnPrefab<CreditRoleParts>(this._mainPartsPrefab, this._baseTransform, true);
					this._lastRoleParts.SetRole(roleName);
				}
				else if (creditText.Equals("[LF]"))
				{
					CommonUITools.SpawnPrefab(this._blankPartsPrefab, this._baseTransform);
				}
				else if (this._lastRoleParts != null)
				{
					this._lastRoleParts.AddName(creditText);
				}
			}
		}

		public override void Show()
		{
			// Resetting here restarts the scroll from the starting offset each time the window is
			// reopened.
			this._baseTransform.anchoredPosition = new Vector2(this._baseTransform.anchoredPosition.x, this._initPositionY);
			this._needsAnimaton = true;
			GameAudioManager.Instance.PlayBGM(GameAudioManager.BankType.BGM_Common, "bgm_credit", null, true);
			base.Show();
		}

		public override void Hide()
		{
			base.Hide();
			GameAudioManager.Instance.PlayBGM(MenuRoot.MENU_BANK_TYPE, MenuRoot.MENU_BGM_FILE, null, true);
		}

		private void Update()
		{
			if (this._needsAnimaton && base.IsOpen)
			{
				// The content moves a fixed _autoScrollSpeed units per frame, so the scroll rate
				// follows the frame rate.
				this._baseTransform.anchoredPosition = new Vector2(this._baseTransform.anchoredPosition.x, this._baseTransform.anchoredPosition.y + this._autoScrollSpeed);
				// A normalized y of 0 means the view has reached its bottom, which ends the
				// scrolling.
				if (this._scrollRect.normalizedPosition.y <= 0f)
				{
					this._needsAnimaton = false;
				}
			}
		}

		private const string _MESSAGE_KEY = "CREDIT_TEXT_{0}";

		private const char _CREDIT_SEPARATOR = '/';

		[SerializeField]
		private GameObject _categoryPartPrefab;

		[SerializeField]
		private GameObject _mainPartsPrefab;

		[SerializeField]
		private GameObject _blankPartsPrefab;

		[SerializeField]
		private GameObject _logoPartsPrefab;

		[SerializeField]
		private ScrollRect _scrollRect;

		[SerializeField]
		private RectTransform _baseTransform;

		[SerializeField]
		private float _autoScrollSpeed = 1f;

		[SerializeField]
		private float _initPositionY = 100f;

		/// <summary>
		/// Not reset between text keys, so names in a later key still attach to a role started in
		/// an earlier one.
		/// </summary>
		private CreditRoleParts _lastRoleParts;

		private bool _needsAnimaton;

		private string _textNum;
	}
}
