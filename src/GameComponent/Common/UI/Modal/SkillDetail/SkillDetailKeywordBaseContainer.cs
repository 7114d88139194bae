/*
 * Fills one keyword entry in the skill detail list with a title and a description. The description
 * is routed through a Hyphenation component that is looked up lazily on the description text.
 */
using Mana.GameComponent.Common.UI.UGUICustom.Hyphenation;
using Mana.Model.Battle.Skill;
using UnityEngine;
using UnityEngine.UI;

namespace Mana.GameComponent.Common.UI.Modal.SkillDetail
{
	public class SkillDetailKeywordBaseContainer : GameBehaviour
	{
		[SerializeField] Text _titleText;
		[SerializeField] Text _descriptionText;

		Hyphenation _descriptionTextHyphenation;
		Hyphenation _DescriptionTextHyphenation
		{
			get
			{
				if( _descriptionTextHyphenation == null )
				{
					_descriptionTextHyphenation = _descriptionText.GetComponent<Hyphenation>();
				}
				return _descriptionTextHyphenation;
			}
		}

		public void Initialize(ReferredKeywordInfo keywordInfo)
		{
			// Used for keyword infos. The modal also calls the string overload directly to show
			// terrain cards as keywords.
			Initialize(keywordInfo.titleText, keywordInfo.descriptionText);
		}
		
		public void Initialize(string titleText,  string descriptionText)
		{
			_titleText.text = titleText;
            _DescriptionTextHyphenation.SetText(descriptionText);
		}
	}
}
