/*
 * Fills a modal dialog from an Option: it sets the title and description, shows zero, one or two
 * buttons with their labels and click actions, then opens the window through the base Show(). By
 * default, Option gives two buttons with localized yes/no labels and actions that do nothing.
 */
using System;
using UnityEngine;
using Mana;
using Mana.Framework.GameComponent;
using Mana.GameComponent.Common.UI;
using Mana.GameComponent.Common.UI.UGUICustom;

public class DefaultModalWindow : ModalWindow
{
	[SerializeField] TextLocalization _titleText;
	[SerializeField] TextLocalization _descriptionText;

	[SerializeField] UIGameButton _yesButton;
	[SerializeField] TextLocalization _yesText;

	[SerializeField] UIGameButton _noButton;
	[SerializeField] TextLocalization _noText;

	void Start()
	{
	}

	/// <summary>
	/// 表示
	/// </summary>
	/// <param name="option">Option.</param>
	public void Show(Option option)
	{
		_titleText.SetValue(option.title);
		_descriptionText.SetValue(option.desc);

		// A value of 0 hides both buttons and 1 hides only the no button. Any value above 2 or
		// below 0 changes no button.
		switch (option.numButtons)
		{
		case 0:
			_yesButton.gameObject.SetActive(false);
			_noButton.gameObject.SetActive(false);
			break;
		case 1:
			_yesText.SetValue(option.yesButtonText);
			// The lambda reads option.yesAction when clicked, so reassigning the field after Show
			// still changes what runs.
			_yesButton.onClick.AddListener(() => option.yesAction());
			_noButton.gameObject.SetActive(false);
			break;
		case 2:
			_yesText.SetValue(option.yesButtonText);
			_yesButton.onClick.AddListener(() => option.yesAction());
			_noText.SetValue(option.noButtonText);
			_noButton.onClick.AddListener(() => option.noAction());
			break;
		default:
			break;
		}

		// The base window opens only after the texts and buttons are set.
		Show();
	}

	/// <summary>
	/// ダイアログオブションクラス
	/// </summary>
	public class Option
	{
		public string title = "<TITLE>";
		public string desc = "DESC.DESC.DESC.DESC.DESC.DESC.DESC.DESC.DESC.DESC.DESC.DESC.DESC.";
		public int numButtons = 2;
		/// <summary>
		/// The label is fetched when an Option is constructed, so the LocalizationManager singleton
		/// must be usable by then.
		/// </summary>
		public string yesButtonText = GameSingleton<LocalizationManager>.Instance.GetText("COMMON_BUTTON_NAME_YES");
		public Action yesAction = delegate {};
		public string noButtonText = GameSingleton<LocalizationManager>.Instance.GetText("COMMON_BUTTON_NAME_NO");
		public Action noAction = delegate {};
	}
}
