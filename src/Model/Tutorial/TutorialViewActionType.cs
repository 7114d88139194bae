/*
 * View action kinds: None is 0, the implicit values run 1 to 9, and then come the explicit codes
 * 11, 14 and 99.
 */
namespace Mana.Model.Tutorial
{
    public enum TutorialViewActionType
    {
        None,

        ShowTextParts,

        ShowNaviTextParts,

        ShowModalParts,

        ShowNoticeParts,

        ShowTapParts,

        ShowHandCardDragParts,

        ShowUnitDragParts,

        ShowHandCardGurdianDragParts,

        ShowNoticeInductionParts,

        /// <summary>
        /// Explicit codes from here on stay fixed even if members are added above.
        /// </summary>
        ChangeText = 11,

        ShowSupportNoticeParts = 14,

        /// <summary>
        /// アクティブなModule系Partsをクローズさせる
        /// </summary>
        CloseActiveParts = 99,
    }
}
