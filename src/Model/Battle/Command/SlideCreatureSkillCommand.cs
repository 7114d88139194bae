/*
 * Slides each targeted creature one cell to the left or right. Directions are judged from the
 * acting user's view, so left and right are mirrored on the opponent's side. For each occupied
 * target cell, the allowed directions whose destination can take a creature become candidates, and
 * one is picked at random. With no candidate, the move command is still queued, but with the
 * creature's current index as the destination. Empty target cells are skipped.
 */
using System;
using System.Collections.Generic;
using Mana.Model.Battle.BattleLog;
using Mana.Model.Battle.Helper;
using Mana.Model.Card;
namespace Mana.Model.Battle.Command
{
	public class SlideCreatureSkillCommand : SubSkillLogicCommandBase
	{
		/// <summary>
		/// Values of argList[0]; RANDOM_SIDE lets both directions be candidates.
		/// </summary>
		public enum DIRECTION : uint
		{

			RANDOM_SIDE,
			RIGHT,
			LEFT
		}

		private const int _DIRECTION_INDEX = 0;

		public SlideCreatureSkillCommand(CommandBuildInfo commandBuildInfo) : base(commandBuildInfo, true)
		{
		}

		protected override LogicCommandResultInfo _Execute()
		{
			SlideCreatureSkillCommand.DIRECTION direction = (SlideCreatureSkillCommand.DIRECTION)((uint)this._subSkill.argList[0]);
			Queue<ILogicCommand> nextQueue = new Queue<ILogicCommand>();
			BattleTargetInfoIterator battleTargetInfoIterator = new BattleTargetInfoIterator(this._battleInfo);
			battleTargetInfoIterator.ForEachFieldIndex(this._subSkillTargetInfo, delegate(uint userId, uint targetFieldIndex)
			{
				BattleUser userByUserId = this._battleInfo.GetUserByUserId(userId);
				UserCard creatureUserCardByFieldIndex = userByUserId.GetCreatureUserCardByFieldIndex(targetFieldIndex);
				if (creatureUserCardByFieldIndex != null)
				{
					List<uint> list = new List<uint>();
					// Left is checked before right, so list index 0 is left whenever both are
					// allowed; the random pick then decides between them.
					if (this._CanMoveLeft(targetFieldIndex, userByUserId, direction))
					{
						uint item = this._GetLeftFieldIndexFromActorView(targetFieldIndex, userByUserId);
						list.Add(item);
					}
					if (this._CanMoveRight(targetFieldIndex, userByUserId, direction))
					{
						uint item2 = this._GetRightFieldIndexFromActorView(targetFieldIndex, userByUserId);
						list.Add(item2);
					}
					// Falls back to the current index, so a creature that cannot move still gets a
					// move command to its own cell.
					uint num = targetFieldIndex;
					if (list.Count > 0)
					{
						// For example, RANDOM_SIDE with both neighbours free gives two candidates
						// and an even pick between them, while RIGHT with the right cell blocked
						// leaves the creature where it is.
						num = list[this._battleInfo.InternalRandom.Next(0, list.Count)];
					}
					MoveCreatureCommandBuildInfo commandBuildInfo = new MoveCreatureCommandBuildInfo(this._commandSource, this._battleInfo, new BattleTargetInfo(this._subSkillTargetInfo.ActionUserId, creatureUserCardByFieldIndex), this._battleLogData, num);
					nextQueue.Enqueue(LogicCommandFactory.Build(commandBuildInfo));
				}
			});
			SubSkillLogicResultData logicResultData = new SubSkillLogicResultData(this._commandSource, this._battleInfo, this._subSkill, new TargetValueSet(this._subSkillTargetInfo, this._subSkill.skillType, 0, 0, 0, false, false), null, 0u, this._battleLogData);
			return new LogicCommandResultInfo(logicResultData, nextQueue, false);
		}

		/// <summary>
		/// On the acting user's own side, left is the helper's left; on the other side it maps to
		/// the helper's right, because that side is seen mirrored.
		/// </summary>
		private uint _GetLeftFieldIndexFromActorView(uint fieldIndex, BattleUser user)
		{
			uint result;
			if (user.UserId == this._commandSource.userId)
			{
				result = FieldIndexHelper.GetLeftFieldIndex(fieldIndex);
			}
			else
			{
				result = FieldIndexHelper.GetRightFieldIndex(fieldIndex);
			}
			return result;
		}

		private uint _GetRightFieldIndexFromActorView(uint fieldIndex, BattleUser user)
		{
			uint result;
			if (user.UserId == this._commandSource.userId)
			{
				result = FieldIndexHelper.GetRightFieldIndex(fieldIndex);
			}
			else
			{
				result = FieldIndexHelper.GetLeftFieldIndex(fieldIndex);
			}
			return result;
		}

		private bool _CanMoveLeft(uint currentFieldIndex, BattleUser user, SlideCreatureSkillCommand.DIRECTION direction)
		{
			// Only LEFT and RANDOM_SIDE allow a leftward move.
			if (direction != SlideCreatureSkillCommand.DIRECTION.LEFT && direction != SlideCreatureSkillCommand.DIRECTION.RANDOM_SIDE)
			{
				return false;
			}
			uint num = this._GetLeftFieldIndexFromActorView(currentFieldIndex, user);
			// A helper result equal to the current index counts as no room to move, and the
			// destination must also accept a creature.
			return num != currentFieldIndex && user.CanDeployCreatureAt(num);
		}

		private bool _CanMoveRight(uint currentFieldIndex, BattleUser user, SlideCreatureSkillCommand.DIRECTION direction)
		{
			if (direction != SlideCreatureSkillCommand.DIRECTION.RIGHT && direction != SlideCreatureSkillCommand.DIRECTION.RANDOM_SIDE)
			{
				return false;
			}
			uint num = this._GetRightFieldIndexFromActorView(currentFieldIndex, user);
			return num != currentFieldIndex && user.CanDeployCreatureAt(num);
		}
	}
}
