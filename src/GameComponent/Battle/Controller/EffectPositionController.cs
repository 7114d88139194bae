/*
 * Maps a positioning mode and a set of battle targets to a list of EffectPositionMarker objects,
 * each pairing a scene Transform with a marker type and a column edge. Initialize must run first,
 * because almost every branch asks the stored BattleInfo whether a target or acting user is the
 * local user, and that answer picks the self-side or opponent-side Transform. The convenience
 * overloads wrap a card, guardian or BattleTargetInfo in a TargetValueSet whose skill fields are
 * left empty. They then pass it to the list builder; the single-marker wrappers additionally
 * demand exactly one result.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

using Mana.GameComponent.Battle.UI;
using Mana.GameComponent.Battle.UI.Field;
using Mana.GameComponent.Battle.UI.Guardian;
using Mana.Model.Battle;
using Mana.Model.Battle.Helper;
using Mana.Model.Battle.Skill;
using Mana.Model.SkillAnimation;

namespace Mana.GameComponent.Battle.Controller
{
    /// <summary>
    /// The Transform arrays are indexed directly by values derived from field indices, so each must
    /// be sized to cover every index the targets can produce. The horizontal arrays need at least
    /// two entries because the owner and enemy row cases read indices 0 and 1; a short array throws
    /// IndexOutOfRangeException during lookup.
    /// </summary>
    public class EffectPositionController : GameBehaviour
    {
        /// <summary>画面サイズのエフェクト発生源対象となるTransform</summary>
        [SerializeField]
        Transform _fieldAllTransform;
        
        /// <summary>全認枠のエフェクト発生源対象となるTransform</summary>
        [SerializeField]
        Transform _cutInTransform;
        
        /// <summary>対戦相手の全ユニットのエフェクト発生源対象となるTransform</summary>
        [SerializeField]
        Transform _opponentUnitAllTransform;

        /// <summary>自分の全ユニットのエフェクト発生源対象となるTransform</summary>
        [SerializeField]
        Transform _selfUnitAllTransform;
        
        /// <summary>自分のユニットのエフェクト発生源対象となるTransformの配列(行)</summary>
        [SerializeField]
        Transform[] _selfHorizontalTransforms;
        
        /// <summary>対戦相手のユニットのエフェクト発生源対象となるTransformの配列(行)</summary>
        [SerializeField]
        Transform[] _opponentHorizontalTransforms;

        /// <summary>自分のユニットのエフェクト発生源対象となるTransformの配列(列)</summary>
        [SerializeField]
        Transform[] _selfVerticalTransforms;

        /// <summary>対戦相手のユニットのエフェクト発生源対象となるTransformの配列(列)</summary>
        [SerializeField]
        Transform[] _opponentVerticalTransforms;

        /// <summary>自分の両列のユニットのエフェクト発生源対象となるTransformの配列(列)</summary>
        [SerializeField]
        Transform[] _bothSelfVerticalTransforms;

        /// <summary>対戦相手の両列のユニットのエフェクト発生源対象となるTransformの配列(列)</summary>
        [SerializeField]
        Transform[] _bothOpponentVerticalTransforms;

        /// <summary>自分の認枠のエフェクト発生源対象となるTransform</summary>
        [SerializeField]
        Transform _selfFrameTransform;

        /// <summary>対戦相手の認枠のエフェクト発生源対象となるTransform</summary>
        [SerializeField]
        Transform _opponentFrameTransform;

        /// <summary>自分のカードの中心座標のエフェクト発生源対象となるTransformの配列</summary>
        [SerializeField]
        Transform[] _selfCellCenterTransforms;

        /// <summary>対戦相手のカードの中心座標のエフェクト発生源対象となるTransformの配列</summary>
        [SerializeField]
        Transform[] _opponentCellCenterTransforms;

        /// <summary>自分の場のエフェクト発生源対象となるTransform</summary>
        [SerializeField]
        Transform _selfAllTransform;

        /// <summary>対戦相手の場のエフェクト発生源対象となるTransform</summary>
        [SerializeField]
        Transform _opponentAllTransform;
        
        /// <summary>自分の山札のエフェクト発生源対象となるTransform</summary>
        [SerializeField]
        Transform _selfDeckTransform;
        
        /// <summary>対戦相手の山札のエフェクト発生源対象となるTransform</summary>
        [SerializeField]
        Transform _opponentDeckTransform;

        /// <summary>自分の調和域のエフェクト発生源対象となるTransform</summary>
        [SerializeField]
        Transform _selfManaAreaTransform;
        
        /// <summary>対戦相手の調和域のエフェクト発生源対象となるTransform</summary>
        [SerializeField]
        Transform _opponentManaAreaTransform;

        /// <summary>ユーザに依存しない、全体の処理の情報</summary>
        BattleInfo _battleInfo;

        /// <summary>
        /// 初期化する
        /// </summary>
        public void Initialize(BattleInfo battleInfo)
        {
            // Stores the shared battle state that decides self versus opponent; calling a lookup
            // that tests a user before this runs fails on a null _battleInfo.
            _battleInfo = battleInfo;
        }
        
        /// <summary>
        /// このターゲットの場位置を表現するためのEffectPositionMarkerを取得する
        /// </summary>
        public EffectPositionMarker GetFieldCardEffectPositionMarker(FieldCard fieldCard)
        {
            // The controlling user, not any other owner notion, decides which side the card is
            // drawn on, and the same id is used as both the acting user and the owner of the
            // target area.
            uint userId = fieldCard.GetUserCard().ControllerUserId;
            BattleTargetInfo battleTargetInfo = new BattleTargetInfo(userId, new TargetFieldArea(fieldCard.FieldIndex, userId));
            // Single() throws unless EACH_TARGET yields exactly one marker, so this relies on the
            // built TargetValueSet holding only this card as a target across both its guardian and
            // unit lists.
            return GetEffectPositionMarkerList(
                PositionType.EACH_TARGET,
                new TargetValueSet(battleTargetInfo, SkillType.Undef, 0, 0, 0, false, false)).Single();
        }
        
        /// <summary>
        /// このターゲットの場位置を表現するためのEffectPositionMarkerを取得する
        /// </summary>
        public EffectPositionMarker GetFieldGuardianEffectPositionMarker(FieldGuardian fieldGuardian)
        {
            BattleTargetInfo battleTargetInfo = new BattleTargetInfo(fieldGuardian.UserId, fieldGuardian.UserId);
            // GUARDIAN emits one frame marker per guardian target entry, and Single() throws
            // unless there is exactly one.
            return GetEffectPositionMarkerList(
                PositionType.GUARDIAN,
                new TargetValueSet(battleTargetInfo, SkillType.Undef, 0, 0, 0, false, false)).Single();
        }

        /// <summary>
        /// 該当の位置を表すEffectPositionMarker を一つ取得する。
        /// </summary>
        public EffectPositionMarker GetSingleEffectPositionMarker(PositionType positionType, TargetValueSet battleTargetResultInfo)
        {
            // Single() throws InvalidOperationException when the list is empty, as with NOP or
            // empty target lists, or when it has several entries, as with ALL_UNIT targets on both
            // sides.
            return GetEffectPositionMarkerList(positionType, battleTargetResultInfo).Single();
        }

        /// <summary>
        /// 該当の位置を表す EffectPositionMarker のリストを取得する
        /// </summary>
        public List<EffectPositionMarker> GetEffectPositionMarkerList(PositionType positionType, BattleTargetInfo battleTargetInfo)
        {
            // SkillType.Undef and the zero and false values do not influence the switch below,
            // which reads only the guardian list, the unit list and ActionUserId.
            return GetEffectPositionMarkerList(positionType, new TargetValueSet(battleTargetInfo, SkillType.Undef, 0, 0, 0, false, false));
        }

        /// <summary>
        /// 該当の位置を表す EffectPositionMarker のリストを取得する
        /// </summary>
        public List<EffectPositionMarker> GetEffectPositionMarkerList(PositionType positionType,
            TargetValueSet battleTargetResultInfo)
        {
            // A new list is built on every call, and marker order follows the input lists; in
            // EACH_TARGET all guardian markers come before all unit markers.
            List<EffectPositionMarker> effectPositionMarkerList = new List<EffectPositionMarker>();
            switch (positionType)
            {
                // Produces one marker per target with no de-duplication, so a target listed twice
                // gives two identical markers.
                case PositionType.EACH_TARGET:
                {
                    battleTargetResultInfo.GuardianTargetValueList.ForEach(
                                    delegate(TargetValue targetResultInfo)
                                    {
                                        if (_battleInfo.IsSelfUser(targetResultInfo.userId))
                                        {
                                            effectPositionMarkerList.Add(
                                                new EffectPositionMarker(
                                                    _selfFrameTransform,
                                                    EffectPositionMarker.Type.Guardian,
                                                    EffectPositionMarker.ColumnEdgeType.None));
                                        }
                                        else
                                        {
                                            effectPositionMarkerList.Add(
                                                new EffectPositionMarker(
                                                    _opponentFrameTransform,
                                                    EffectPositionMarker.Type.Guardian,
                                                    EffectPositionMarker.ColumnEdgeType.None));
                                        }
                                    });
                    battleTargetResultInfo.UnitTargetValueList.ForEach(
                        delegate (TargetValue targetResultInfo)
                        {
                            if (_battleInfo.IsSelfUser(targetResultInfo.userId))
                            {
                                // The raw field index selects the cell-centre Transform, and the
                                // same index is passed on to compute the column edge for the self
                                // side.
                                effectPositionMarkerList.Add(
                                    new EffectPositionMarker(
                                        _selfCellCenterTransforms[targetResultInfo.fieldIndex],
                                        EffectPositionMarker.Type.Unit,
                                        _GetColumnEdgeType(targetResultInfo.fieldIndex, true)));
                            }
                            else
                            {
                                // Same as the self branch, but it uses the opponent's cell-centre
                                // array and evaluates the column edge with isSelfField false.
                                effectPositionMarkerList.Add(
                                    new EffectPositionMarker(
                                        _opponentCellCenterTransforms[targetResultInfo.fieldIndex],
                                        EffectPositionMarker.Type.Unit,
                                        _GetColumnEdgeType(targetResultInfo.fieldIndex, false)));
                            }
                        });
                    break;
                }
                // Collapses targets to one marker per distinct row Transform. For example, two
                // self-side targets in the same row give a single marker whose column edge comes
                // from whichever of them appears first in the list.
                case PositionType.ROW_LINE:
                {
                    battleTargetResultInfo.UnitTargetValueList.ForEach(
                        delegate (TargetValue targetResultInfo)
                        {
                            // The same row index is used for both sides; only the array it indexes
                            // differs.
                            var rowIndex = FieldIndexHelper.GetRowIndex(targetResultInfo.fieldIndex);
                            if (_battleInfo.IsSelfUser(targetResultInfo.userId))
                            {
                                var markerTransform = _selfHorizontalTransforms[rowIndex];
                                // All() on an empty list returns true, so the first target always
                                // adds a marker, and later targets add one only if their row
                                // Transform is not already present.
                                if (effectPositionMarkerList.All(marker => marker.markerTransform != markerTransform))
                                {
                                    effectPositionMarkerList.Add(
                                        new EffectPositionMarker(
                                            markerTransform,
                                            EffectPositionMarker.Type.Unit,
                                            _GetColumnEdgeType(targetResultInfo.fieldIndex, true)));
                                }
                            }
                            else
                            {
                                var markerTransform = _opponentHorizontalTransforms[rowIndex];
                                if (effectPositionMarkerList.All(marker => marker.markerTransform != markerTransform))
                                {
                                    effectPositionMarkerList.Add(
                                        new EffectPositionMarker(
                                            markerTransform,
                                            EffectPositionMarker.Type.Unit,
                                            _GetColumnEdgeType(targetResultInfo.fieldIndex, false)));
                                }
                            }
                        });
                    break;
                }
                // Ignores the target lists entirely and uses only the acting user; index 0 of the
                // horizontal arrays is used as the front row.
                case PositionType.OWNER_FRONT_ROW_LINE:
                    {
                        if (_battleInfo.IsSelfUser(battleTargetResultInfo.ActionUserId))
                        {
                            effectPositionMarkerList.Add(
                                new EffectPositionMarker(
                                    _selfHorizontalTransforms[0],
                                    EffectPositionMarker.Type.Unit,
                                    EffectPositionMarker.ColumnEdgeType.None));
                        }
                        else
                        {
                            effectPositionMarkerList.Add(
                                    new EffectPositionMarker(
                                        _opponentHorizontalTransforms[0],
                                        EffectPositionMarker.Type.Unit,
                                        EffectPositionMarker.ColumnEdgeType.None));
                        }
                        break;
                    }
                // Same as the front-row case but reads index 1.
                case PositionType.OWNER_REAR_ROW_LINE:
                    {
                        if (_battleInfo.IsSelfUser(battleTargetResultInfo.ActionUserId))
                        {
                            effectPositionMarkerList.Add(
                                new EffectPositionMarker(
                                    _selfHorizontalTransforms[1],
                                    EffectPositionMarker.Type.Unit,
                                    EffectPositionMarker.ColumnEdgeType.None));
                        }
                        else
                        {
                            effectPositionMarkerList.Add(
                                    new EffectPositionMarker(
                                        _opponentHorizontalTransforms[1],
                                        EffectPositionMarker.Type.Unit,
                                        EffectPositionMarker.ColumnEdgeType.None));
                        }
                        break;
                    }
                // The enemy is relative to the acting user, not the viewer. When the local user
                // acts, the opponent's row 0 is chosen; when the opponent acts, the local user's
                // row 0 is chosen.
                case PositionType.ENEMY_FRONT_ROW_LINE:
                    {
                        if (_battleInfo.IsSelfUser(battleTargetResultInfo.ActionUserId))
                        {
                            effectPositionMarkerList.Add(
                                new EffectPositionMarker(
                                    _opponentHorizontalTransforms[0],
                                    EffectPositionMarker.Type.Unit,
                                    EffectPositionMarker.ColumnEdgeType.None));
                        }
                        else
                        {
                            effectPositionMarkerList.Add(
                                    new EffectPositionMarker(
                                        _selfHorizontalTransforms[0],
                                        EffectPositionMarker.Type.Unit,
                                        EffectPositionMarker.ColumnEdgeType.None));
                        }
                        break;
                    }
                // Mirrors the enemy front-row case using row index 1.
                case PositionType.ENEMY_REAR_ROW_LINE:
                    {
                        if (_battleInfo.IsSelfUser(battleTargetResultInfo.ActionUserId))
                        {
                            effectPositionMarkerList.Add(
                                new EffectPositionMarker(
                                    _opponentHorizontalTransforms[1],
                                    EffectPositionMarker.Type.Unit,
                                    EffectPositionMarker.ColumnEdgeType.None));
                        }
                        else
                        {
                            effectPositionMarkerList.Add(
                                    new EffectPositionMarker(
                                        _selfHorizontalTransforms[1],
                                        EffectPositionMarker.Type.Unit,
                                        EffectPositionMarker.ColumnEdgeType.None));
                        }
                        break;
                    }
                // Works like ROW_LINE but groups targets by column index into the per-side
                // vertical arrays, keeping one marker per distinct column Transform.
                case PositionType.COLUMN_LINE:
                {
                    battleTargetResultInfo.UnitTargetValueList.ForEach(
                        delegate(TargetValue targetResultInfo)
                        {
                            uint columnIndex = FieldIndexHelper.GetColumnIndex(targetResultInfo.fieldIndex);
                            if (_battleInfo.IsSelfUser(targetResultInfo.userId))
                            {
                                var markerTransform = _selfVerticalTransforms[columnIndex];
                                if (effectPositionMarkerList.All(marker => marker.markerTransform != markerTransform))
                                {
                                    effectPositionMarkerList.Add(
                                        new EffectPositionMarker(
                                            markerTransform,
                                            EffectPositionMarker.Type.Unit,
                                            _GetColumnEdgeType(targetResultInfo.fieldIndex, true)));
                                }
                            }
                            else
                            {
                                var markerTransform = _opponentVerticalTransforms[columnIndex];
                                if (effectPositionMarkerList.All(marker => marker.markerTransform != markerTransform))
                                {
                                    effectPositionMarkerList.Add(
                                        new EffectPositionMarker(
                                            markerTransform,
                                            EffectPositionMarker.Type.Unit,
                                            _GetColumnEdgeType(targetResultInfo.fieldIndex, false)));
                                }
                            }
                        });
                    break;
                }
                // Both sides index the single _bothSelfVerticalTransforms array. Opponent targets
                // first pass through GetAxisymmetricColumnIndex, so a self target and an opponent
                // target whose indices coincide share one marker through the duplicate check.
                case PositionType.COLUMN_LINE_SIDE:
                {
                    battleTargetResultInfo.UnitTargetValueList.ForEach(
                        delegate(TargetValue targetResultInfo)
                        {
                            if (_battleInfo.IsSelfUser(targetResultInfo.userId))
                            {
                                uint columnIndex = FieldIndexHelper.GetColumnIndex(targetResultInfo.fieldIndex);
                                var markerTransform = _bothSelfVerticalTransforms[columnIndex];
                                if (effectPositionMarkerList.All(marker => marker.markerTransform != markerTransform))
                                {
                                    effectPositionMarkerList.Add(
                                        new EffectPositionMarker(
                                            markerTransform,
                                            EffectPositionMarker.Type.Unit,
                                            _GetColumnEdgeType(targetResultInfo.fieldIndex, true)));
                                }
                            }
                            else
                            {
                                // Only the array index is converted; the column edge below is
                                // still computed from the opponent's raw field index with
                                // isSelfField false.
                                uint columnIndex = FieldIndexHelper.GetAxisymmetricColumnIndex(targetResultInfo.fieldIndex);
                                var markerTransform = _bothSelfVerticalTransforms[columnIndex];
                                if (effectPositionMarkerList.All(marker => marker.markerTransform != markerTransform))
                                {
                                    effectPositionMarkerList.Add(
                                        new EffectPositionMarker(
                                            markerTransform,
                                            EffectPositionMarker.Type.Unit,
                                            _GetColumnEdgeType(targetResultInfo.fieldIndex, false)));
                                }
                            }
                        });
                    break;
                }
                // Always returns exactly one screen-wide marker regardless of targets, and it
                // never consults _battleInfo, so it works before Initialize.
                case PositionType.WHOLE:
                {
                    effectPositionMarkerList.Add(
                        new EffectPositionMarker(
                            _fieldAllTransform,
                            EffectPositionMarker.Type.Other,
                            EffectPositionMarker.ColumnEdgeType.None));
                    break;
                }
                // Emits one frame marker per guardian entry without de-duplication, and unit
                // targets are ignored.
                case PositionType.GUARDIAN:
                {
                    battleTargetResultInfo.GuardianTargetValueList.ForEach(
                        delegate (TargetValue targetResultInfo)
                        {
                            if (_battleInfo.IsSelfUser(targetResultInfo.userId))
                            {
                                effectPositionMarkerList.Add(
                                    new EffectPositionMarker(
                                        _selfFrameTransform,
                                        EffectPositionMarker.Type.Guardian,
                                        EffectPositionMarker.ColumnEdgeType.None));
                            }
                            else
                            {
                                effectPositionMarkerList.Add(
                                    new EffectPositionMarker(
                                        _opponentFrameTransform,
                                        EffectPositionMarker.Type.Guardian,
                                        EffectPositionMarker.ColumnEdgeType.None));
                            }
                        });
                    break;
                }
                // Returns at most two markers, self first and then opponent, and guardian targets
                // count toward a side as well as units. For example, one self unit plus one
                // opponent guardian gives [self all-units, opponent all-units]; empty lists give
                // an empty result.
                case PositionType.ALL_UNIT:
                {
                    if (battleTargetResultInfo.UnitTargetValueList.Any(
                            targetResultInfo => _battleInfo.IsSelfUser(targetResultInfo.userId))
                            || battleTargetResultInfo.GuardianTargetValueList.Any(
                                targetResultInfo => _battleInfo.IsSelfUser(targetResultInfo.userId)))
                    {
                        effectPositionMarkerList.Add(
                            new EffectPositionMarker(
                                _selfUnitAllTransform,
                                EffectPositionMarker.Type.Unit,
                                EffectPositionMarker.ColumnEdgeType.None));
                    }
                    if (battleTargetResultInfo.UnitTargetValueList.Any(
                            targetResultInfo => !_battleInfo.IsSelfUser(targetResultInfo.userId))
                            || battleTargetResultInfo.GuardianTargetValueList.Any(
                                targetResultInfo => !_battleInfo.IsSelfUser(targetResultInfo.userId)))
                    {
                        effectPositionMarkerList.Add(
                                new EffectPositionMarker(
                                    _opponentUnitAllTransform,
                                    EffectPositionMarker.Type.Unit,
                                    EffectPositionMarker.ColumnEdgeType.None));
                    }
                    break;
                }
                // Chooses by the acting user only, giving the acting side's all-units Transform.
                case PositionType.OWNER_ALL_UNIT:
                    {

                        if (_battleInfo.IsSelfUser(battleTargetResultInfo.ActionUserId))
                        {
                            effectPositionMarkerList.Add(
                                new EffectPositionMarker(
                                    _selfUnitAllTransform,
                                    EffectPositionMarker.Type.Unit,
                                    EffectPositionMarker.ColumnEdgeType.None));
                        }
                        else
                        {
                            effectPositionMarkerList.Add(
                                    new EffectPositionMarker(
                                        _opponentUnitAllTransform,
                                        EffectPositionMarker.Type.Unit,
                                        EffectPositionMarker.ColumnEdgeType.None));
                        }
                        break;
                    }
                // The inverse of OWNER_ALL_UNIT: the side opposite the acting user.
                case PositionType.ENEMY_ALL_UNIT:
                    {

                        if (_battleInfo.IsSelfUser(battleTargetResultInfo.ActionUserId))
                        {
                            effectPositionMarkerList.Add(
                                new EffectPositionMarker(
                                    _opponentUnitAllTransform,
                                    EffectPositionMarker.Type.Unit,
                                    EffectPositionMarker.ColumnEdgeType.None));
                        }
                        else
                        {
                            effectPositionMarkerList.Add(
                                    new EffectPositionMarker(
                                        _selfUnitAllTransform,
                                        EffectPositionMarker.Type.Unit,
                                        EffectPositionMarker.ColumnEdgeType.None));
                        }
                        break;
                    }
                // Every target from both lists adds a deck marker for its side with no
                // de-duplication. For example, three self-side targets give three markers at the
                // same deck Transform.
                case PositionType.DECK:
                {
                    battleTargetResultInfo.GuardianTargetValueList.ForEach(
                        delegate (TargetValue targetResultInfo)
                        {
                            if (_battleInfo.IsSelfUser(targetResultInfo.userId))
                            {
                                effectPositionMarkerList.Add(
                                    new EffectPositionMarker(
                                        _selfDeckTransform,
                                        EffectPositionMarker.Type.Other,
                                        EffectPositionMarker.ColumnEdgeType.None));
                            }
                            else
                            {
                                effectPositionMarkerList.Add(
                                    new EffectPositionMarker(
                                        _opponentDeckTransform,
                                        EffectPositionMarker.Type.Other,
                                        EffectPositionMarker.ColumnEdgeType.None));
                            }
                        });
                    battleTargetResultInfo.UnitTargetValueList.ForEach(
                        delegate (TargetValue targetResultInfo)
                        {
                            if (_battleInfo.IsSelfUser(targetResultInfo.userId))
                            {
                                effectPositionMarkerList.Add(
                                    new EffectPositionMarker(
                                        _selfDeckTransform,
                                        EffectPositionMarker.Type.Other,
                                        EffectPositionMarker.ColumnEdgeType.None));
                            }
                            else
                            {
                                effectPositionMarkerList.Add(
                                    new EffectPositionMarker(
                                        _opponentDeckTransform,
                                        EffectPositionMarker.Type.Other,
                                        EffectPositionMarker.ColumnEdgeType.None));
                            }
                        });
                    break;
                }
                // Reads only the guardian list, so unit targets produce no mana-area marker.
                case PositionType.MANA_AREA:
                {
                    battleTargetResultInfo.GuardianTargetValueList.ForEach(
                        delegate(TargetValue targetResultInfo)
                        {
                            if (_battleInfo.IsSelfUser(targetResultInfo.userId))
                            {
                                effectPositionMarkerList.Add(
                                    new EffectPositionMarker(
                                        _selfManaAreaTransform,
                                        EffectPositionMarker.Type.Other,
                                        EffectPositionMarker.ColumnEdgeType.None));
                            }
                            else
                            {
                                effectPositionMarkerList.Add(
                                    new EffectPositionMarker(
                                        _opponentManaAreaTransform,
                                        EffectPositionMarker.Type.Other,
                                        EffectPositionMarker.ColumnEdgeType.None));
                            }
                        });
                    break;
                }
                case PositionType.NOP:
                {
                    // 特に指定しない演出では何もしない
                    break;
                }
                // Any PositionType value without a case here throws, so a newly added position
                // type needs its own branch.
                default:
                {
                    throw new NotImplementedException(positionType.ToString());
                }
            }
            return effectPositionMarkerList;
        }

        /// <summary>
        /// Left is tested first, so an index the helper reports as both a left and a right edge is
        /// classified as Left; isSelfField is forwarded so the helper can judge edges per side.
        /// </summary>
        private EffectPositionMarker.ColumnEdgeType _GetColumnEdgeType(uint fieldIndex, bool isSelfField)
        {
            if (FieldIndexHelper.IsLeftColumnEdge(fieldIndex, isSelfField))
            {
                return EffectPositionMarker.ColumnEdgeType.Left;
            }
            else if (FieldIndexHelper.IsRightColumnEdge(fieldIndex, isSelfField))
            {
                return EffectPositionMarker.ColumnEdgeType.Right;
            }
            return EffectPositionMarker.ColumnEdgeType.None;
        }
    }
}
