/*
 * Contract for battle objects offered as targets, with paired show/hide, focus/unfocus and appeal
 * start/stop calls, plus index, side and shape queries.
 */
namespace Mana.GameComponent.Battle.UI
{
    public interface ITargetCandidate
    {
        void ShowTargetCandidate();

        void HideTargetCandidate();

        void FocusTargetCandidate();

        void UnfocusTargetCandidate();

        void StartAppealCandidate();

        void StopAppealCandidate();

        uint GetIndex();

        TargetCandidateSide GetSide();

        /// <summary>
        /// Matches object.GetType() in name and parameters; called through this interface type, it
        /// returns a TargetCandidateType.
        /// </summary>
        TargetCandidateType GetType();
    }

    /// <summary>
    /// 対象の陣営
    /// </summary>
    public enum TargetCandidateSide
    {
        None,
        Self,     //自分自身
        Opponent, //敵対陣営
        Both      //両陣営
    }

    public enum TargetCandidateType
    {
        Cell,     //単一セル
        Row,      //行
        Column,   //列
        Front,    //前方1列
        Rear,     //後方1列
        Area,     //範囲
        Guardian, //守護神
    }
}
