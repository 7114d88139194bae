/*
 * Works out which board elements a card or skill may target, and returns them as ITargetCandidate
 * objects for the battle UI. It also has raycast helpers that find components under a pointer. A
 * target is first reduced to a list of CandidateType values by _GetCandidateTypes, which reads the
 * skill target model's place, count, side and kind flags. _GetTargetCandidateList then maps each
 * type, in list order, to candidates taken from BattleUI's field card, terrain card and guardian
 * controllers. Whole areas, rows and columns each go in as a single area candidate, while
 * individual cells go in only after the skill target validates them against BattleInfo; all
 * members are static and keep no state between calls.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Mana.Model;
using Mana.Model.Battle;
using Mana.Model.MasterData;
using Mana.Model.Battle.Skill;
using Mana.GameComponent.Battle.UI;
using Mana.GameComponent.Battle.UI.Field;
using Mana.GameComponent.Battle.Controller;
using Mana.Model.Battle.Validator;
using UnityEngine.EventSystems;
using Mana.Model.Card;

namespace Mana.GameComponent.Battle.Helper
{
    public class TargetCandidateFinder
    {
		/// <summary>
		/// Kinds of candidate groups that _GetCandidateTypes can pick. None has no case in
		/// _GetTargetCandidateList, so it adds nothing.
		/// </summary>
		public enum CandidateType
		{
			None,
			SelfGuardian,
			OpponentGuardian,
			SelfForwardFieldArea,
			OpponentForwardFieldArea,
			SelfFieldArea,
			OpponentFieldArea,
			AllForwardFieldCells,
			AllFieldAreas,
			SelfRow,
			OpponentRow,
			BothRows,
			SelfHalfColumn,
			OpponentHalfColumn,
			BothColumns,
			SelfTargetCells,
			OpponentTargetCells
		}

		/// <summary>
		/// Entry point for a card type plus a raw target type. A creature card is always limited to
		/// cells on its own side, whatever the target says, and no drop target is passed on to cell
		/// validation.
		/// </summary>
		public static List<ITargetCandidate> GetTargetCandidateList(CardType cardType, SkillTargetType targetType, BattleInfo battleInfo, BattleUI battleUI)
		{
			var skillTarget = SkillTargetFactory.Build(targetType);
			var candidateTypes = _GetCandidateTypes(skillTarget, cardType);
			return _GetTargetCandidateList(skillTarget, candidateTypes, battleInfo, battleUI);
		}

		/// <summary>
		/// Entry point for an existing SkillTarget. dropBattleTargetInfo is forwarded to every
		/// per-cell UserSelectTargetValidate call.
		/// </summary>
		public static List<ITargetCandidate> GetTargetCandidateList(SkillTarget skillTarget, BattleInfo battleInfo, BattleUI battleUI, BattleTargetInfo dropBattleTargetInfo)
		{
			var candidateTypes = _GetCandidateTypes(skillTarget);
			return _GetTargetCandidateList(skillTarget, candidateTypes, battleInfo, battleUI, dropBattleTargetInfo);
		}

		private static List<ITargetCandidate> _GetTargetCandidateList
		(SkillTarget skillTarget, CandidateType[] candidateTypes, BattleInfo battleInfo, BattleUI battleUI, BattleTargetInfo dropBattleTargetInfo = null)
		{
			var fieldCardController = battleUI.GetFieldCardController();
			var targetCandidateList = new List<ITargetCandidate>();
			// Candidates are appended in the order of candidateTypes, so for side Both the self
			// entries come before the opponent ones.
			foreach (var candidateType in candidateTypes)
			{
				switch (candidateType)
				{
					case CandidateType.SelfTargetCells:
						_AddOneSideFieldCells(battleUI, battleInfo, skillTarget, true, targetCandidateList, dropBattleTargetInfo);
						break;
					case CandidateType.OpponentTargetCells:
						_AddOneSideFieldCells(battleUI, battleInfo, skillTarget, false, targetCandidateList, dropBattleTargetInfo);
						break;
					case CandidateType.SelfGuardian:
						_AddOneSideGuardian(battleUI, targetCandidateList, true);
						break;
					case CandidateType.OpponentGuardian:
						_AddOneSideGuardian(battleUI, targetCandidateList, false);
						break;
					case CandidateType.SelfFieldArea:
						_AddOneSideFieldArea(battleUI, targetCandidateList, true);
						break;
					case CandidateType.OpponentFieldArea:
						_AddOneSideFieldArea(battleUI, targetCandidateList, false);
						break;
					case CandidateType.AllForwardFieldCells:
						targetCandidateList.Add(fieldCardController.GetAllFrontUnitAreaCandidate());
						break;
					case CandidateType.SelfForwardFieldArea:
						// Row index 0 serves as the forward row of each side, the same area that
						// SelfRow and OpponentRow produce first.
						targetCandidateList.Add(fieldCardController.GetRowAreaCandidate(true, 0));
						break;
					case CandidateType.OpponentForwardFieldArea:
						targetCandidateList.Add(fieldCardController.GetRowAreaCandidate(false, 0));
						break;
					case CandidateType.SelfRow:
						// Adds one candidate per row index from 0 to FIELD_CARD_ROW - 1; with 2
						// rows, for example, this adds two entries.
						for (uint row = 0; row < Config.FIELD_CARD_ROW; ++row)
							targetCandidateList.Add(fieldCardController.GetRowAreaCandidate(true, row));
						break;
					case CandidateType.OpponentRow:
						for (uint row = 0; row < Config.FIELD_CARD_ROW; ++row)
							targetCandidateList.Add(fieldCardController.GetRowAreaCandidate(false, row));
						break;
					case CandidateType.BothRows:
						// The parameterless overload returns the rows of both sides together, and
						// each one is added as its own entry.
						fieldCardController.GetRowAreaCandidate().ToList().ForEach(fieldAreaCandidate => targetCandidateList.Add(fieldAreaCandidate));
						break;
					case CandidateType.SelfHalfColumn:
						// Adds one half-column candidate per column index on the chosen side,
						// FIELD_CARD_COLUMN entries in all.
						for (uint column = 0; column < Config.FIELD_CARD_COLUMN; ++column)
							targetCandidateList.Add(fieldCardController.GetColumnAreaCandidate(true, column));
						break;
					case CandidateType.OpponentHalfColumn:
						for (uint column = 0; column < Config.FIELD_CARD_COLUMN; ++column)
							targetCandidateList.Add(fieldCardController.GetColumnAreaCandidate(false, column));
						break;
					case CandidateType.BothColumns:
						fieldCardController.GetBothColumnAreaCandidate().ToList().ForEach(fieldAreaCandidate => targetCandidateList.Add(fieldAreaCandidate));
						break;
					case CandidateType.AllFieldAreas:
						_AddAllFieldAreas(battleUI, targetCandidateList);
						break;
				}
			}
			return targetCandidateList;
		}

		private static void _AddOneSideFieldCells(BattleUI battleUI, BattleInfo battleInfo, SkillTarget skillTarget, bool isSelf, List<ITargetCandidate> targetCandidateList, BattleTargetInfo dropBattleTargetInfo)
		{
			// The acting user is the attacking side's user, and "self" and "opponent" are measured
			// from that user.
			var controller = battleInfo.AttackingSide.UserId;
			var fieldCardController = battleUI.GetFieldCardController();
			var terrainCardController = battleUI.GetTerrainCardController();
			for (uint fieldIndex = 0; fieldIndex < Config.FIELD_CARD_NUM; fieldIndex++)
			{
				// Each field index is validated on its own, with a target that names the acting
				// user as controller and the chosen side's user for the cell. Invalid cells are
				// skipped, so the result can be empty.
				var validationResult = skillTarget.UserSelectTargetValidate(
					battleInfo
					, new BattleTargetInfo(controller, new TargetFieldArea(fieldIndex, isSelf ? controller : battleInfo.GetOpponentBattleUserOf(controller).UserId))
					, dropBattleTargetInfo
				);
				if (!validationResult.IsValid) continue;
				var fieldCell = fieldCardController.GetFieldCellByUserAndFieldIndex(isSelf, fieldIndex);
				targetCandidateList.Add(fieldCell.TargetCandidate);
				// For terrain targets a valid cell contributes two entries, the cell and then its
				// terrain card, but only when a terrain card is there. A cell without terrain adds
				// just the cell.
				if (skillTarget.SkillTargetModel.IsTerrain)
				{
					var terrainCard = terrainCardController.GetTerrainCardByUserAndFieldIndex(isSelf, fieldIndex);
					if (terrainCard != null)
					{
						targetCandidateList.Add(terrainCard);
					}
				}
			}
		}

		private static void _AddOneSideGuardian(BattleUI battleUI, List<ITargetCandidate> targetCandidateList, bool isSelf)
		{
			var guardianController = battleUI.GetGuardianController();
			var fieldGuardian = guardianController.GetFieldGuardianByUser(isSelf);
			// Each side contributes exactly one guardian candidate.
			targetCandidateList.Add(fieldGuardian.TargetCandidate);
		}

		private static void _AddOneSideFieldArea(BattleUI battleUI, List<ITargetCandidate> targetCandidateList, bool isSelf)
		{
			var fieldCardController = battleUI.GetFieldCardController();
			var fieldAreaCandidate = fieldCardController.GetFieldAreaCandidateByUser(isSelf);
			targetCandidateList.Add(fieldAreaCandidate);
		}

		private static void _AddAllFieldAreas(BattleUI battleUI, List<ITargetCandidate> targetCandidateList)
		{
			var fieldCardController = battleUI.GetFieldCardController();
			var fieldAreaCandidate = fieldCardController.GetAllFieldAreaCandidate();
			targetCandidateList.Add(fieldAreaCandidate);
		}

		private static void _AddForwordFieldArea(BattleUI battleUI, List<ITargetCandidate> targetCandidateList, bool isSelf)
		{
			var fieldCardController = battleUI.GetFieldCardController();
			var fieldAreaCandidate = fieldCardController.GetFieldAreaCandidateByUser(isSelf);
			targetCandidateList.Add(fieldAreaCandidate);
		}

		private static CandidateType[] _GetCandidateTypes(SkillTarget skillTarget, CardType cardType)
		{
			if (cardType == CardType.Creature)
			{
				return new []{ CandidateType.SelfTargetCells };
			}
			return _GetCandidateTypes(skillTarget);
		}

		/// <summary>
		/// The rules are checked in a fixed order and the first match returns: row, column, front,
		/// random one, all, then per-cell. Only the last rule yields validated single cells. In the
		/// first three rules, a side other than Owner, Enemy or Both leaves the array empty.
		/// </summary>
		private static CandidateType[] _GetCandidateTypes(SkillTarget skillTarget)
		{
			var candidateTypeList = new List<CandidateType>();
			var model = skillTarget.SkillTargetModel;
			var side = model.Side;
			var place = model.Place;

			// Matches only when place and count are both Row; place Row with count All, for
			// example, falls through to the later rules.
			if (place == SkillTargetPlaceType.Row && model.Num == SkillTargetNumType.Row)
			{
				if (side == SkillTargetSideType.Owner)
				{
					candidateTypeList.Add(CandidateType.SelfRow);
				}
				else if (side == SkillTargetSideType.Enemy)
				{
					candidateTypeList.Add(CandidateType.OpponentRow);
				}
				else if (side == SkillTargetSideType.Both)
				{
					candidateTypeList.Add(CandidateType.BothRows);
				}
				return candidateTypeList.ToArray();
			}

			if (place == SkillTargetPlaceType.Column && model.Num == SkillTargetNumType.Column)
			{
				if (side == SkillTargetSideType.Owner)
				{
					candidateTypeList.Add(CandidateType.SelfHalfColumn);
				}
				else if (side == SkillTargetSideType.Enemy)
				{
					candidateTypeList.Add(CandidateType.OpponentHalfColumn);
				}
				else if (side == SkillTargetSideType.Both)
				{
					candidateTypeList.Add(CandidateType.BothColumns);
				}
				return candidateTypeList.ToArray();
			}

			// Front matches on place alone, whatever the count.
			if (place == SkillTargetPlaceType.Front)
			{
				if (side == SkillTargetSideType.Owner)
				{
					candidateTypeList.Add(CandidateType.SelfForwardFieldArea);
				}
				else if (side == SkillTargetSideType.Enemy)
				{
					candidateTypeList.Add(CandidateType.OpponentForwardFieldArea);
				}
				else if (side == SkillTargetSideType.Both)
				{
					candidateTypeList.Add(CandidateType.AllForwardFieldCells);
				}
				return candidateTypeList.ToArray();
			}

			// A random single target yields whole-area candidates rather than per-cell ones, plus
			// guardians when players can be targeted.
			if (model.Num == SkillTargetNumType.RandomOne)
			{
				if (side == SkillTargetSideType.Owner)
				{
					candidateTypeList.Add(CandidateType.SelfFieldArea);
				}
				else if (side == SkillTargetSideType.Enemy)
				{
					candidateTypeList.Add(CandidateType.OpponentFieldArea);
				}
				else if (side == SkillTargetSideType.Both)
				{
					candidateTypeList.Add(CandidateType.AllFieldAreas);
				}
				if (model.IsPlayer)
				{
					if (model.Side == SkillTargetSideType.Owner || model.Side == SkillTargetSideType.Both)
					{
						candidateTypeList.Add(CandidateType.SelfGuardian);
					}
					if (model.Side == SkillTargetSideType.Enemy || model.Side == SkillTargetSideType.Both)
					{
						candidateTypeList.Add(CandidateType.OpponentGuardian);
					}
				}
				return candidateTypeList.ToArray();
			}

			// Areas are added only when units, cells or terrain can be targeted. Example: side
			// Both, count All, IsUnit and IsPlayer gives [AllFieldAreas, SelfGuardian,
			// OpponentGuardian].
			if (model.Num == SkillTargetNumType.All)
			{
				if (model.IsUnit || model.IsCell || model.IsTerrain)
				{
					if (side == SkillTargetSideType.Owner)
					{
						candidateTypeList.Add(CandidateType.SelfFieldArea);
					}
					else if (side == SkillTargetSideType.Enemy)
					{
						candidateTypeList.Add(CandidateType.OpponentFieldArea);
					}
					else if (side == SkillTargetSideType.Both)
					{
						candidateTypeList.Add(CandidateType.AllFieldAreas);
					}
				}
				if (model.IsPlayer)
				{
					if (model.Side == SkillTargetSideType.Owner || model.Side == SkillTargetSideType.Both)
					{
						candidateTypeList.Add(CandidateType.SelfGuardian);
					}
					if (model.Side == SkillTargetSideType.Enemy || model.Side == SkillTargetSideType.Both)
					{
						candidateTypeList.Add(CandidateType.OpponentGuardian);
					}
				}
				return candidateTypeList.ToArray();
			}

			// Everything else picks cells one by one, and _AddOneSideFieldCells validates each
			// cell later. Both gives SelfTargetCells then OpponentTargetCells. With no kind flag
			// set, the result is empty.
			if ((model.IsUnit || model.IsTerrain || model.IsCell))
			{
				if (model.Side == SkillTargetSideType.Owner || model.Side == SkillTargetSideType.Both)
				{
					candidateTypeList.Add(CandidateType.SelfTargetCells);
				}
				if (model.Side == SkillTargetSideType.Enemy || model.Side == SkillTargetSideType.Both)
				{
					candidateTypeList.Add(CandidateType.OpponentTargetCells);
				}
			}

			if (model.IsPlayer)
			{
				if (model.Side == SkillTargetSideType.Owner || model.Side == SkillTargetSideType.Both)
				{
					candidateTypeList.Add(CandidateType.SelfGuardian);
				}
				if (model.Side == SkillTargetSideType.Enemy || model.Side == SkillTargetSideType.Both)
				{
					candidateTypeList.Add(CandidateType.OpponentGuardian);
				}
			}
			return candidateTypeList.ToArray();
		}

		/// <summary>
		/// Raycasts through the current EventSystem at the pointer and collects the T component of
		/// every hit object, in the order RaycastAll returns them. Hits without T are ignored.
		/// </summary>
		public static List<T> SearchTargets<T>(PointerEventData eventData)
		{
			var results = new List<RaycastResult>();
			EventSystem.current.RaycastAll(eventData, results);
			var targets = new List<T>();
			foreach (var r in results)
			{
				var t = r.gameObject.GetComponent<T>();
				if (t != null)
					targets.Add(t);
			}
			return targets;
		}

		/// <summary>
		/// Same raycast as SearchTargets, but returns only the first hit that has a T, or
		/// default(T) (null for reference types) when none does.
		/// </summary>
		public static T SearchTarget<T>(PointerEventData eventData)
		{
			var results = new List<RaycastResult>();
			EventSystem.current.RaycastAll(eventData, results);
			foreach (var r in results)
			{
				var t = r.gameObject.GetComponent<T>();
				if (t != null)
					return t;
			}
			return default(T);
		}

	}
}
