/*
 * Turns a queue of logic results into a tree of serial and parallel view commands and hands the
 * root to the view command invoker for playback. Play picks a layout from the user operation. Each
 * layout drains the queue, builds one view command per non-null result through the factory, and
 * places it in a slot chosen by the result name and, for some names, by whether the source is the
 * system. Results that match no slot go through _AddDefaultViewCommand, which groups results that
 * share a group id. Every Play path leaves the queue empty.
 */
using System.Collections.Generic;
using Mana.Model.Battle.Command;

namespace Mana.GameComponent.Battle
{
	/// <summary>
	/// 抽象化された効果のViewCommandからアニメーションを再生させる
	/// </summary>
	public class BattleAnimationPlayer
	{
		/// <summary>
		/// Receives the finished root command; every layout ends with exactly one AddCommand call
		/// on it.
		/// </summary>
		private readonly ViewCommandInvoker _viewCommandInvoker;
		private readonly Command.ViewCommandFactory _commandFactory;
		private readonly BattleUI _battleUI;


		public BattleAnimationPlayer(ViewCommandInvoker viewCommandInvoker, Command.ViewCommandFactory commandFactory, BattleUI battleUI)
		{
			_viewCommandInvoker = viewCommandInvoker;
			_commandFactory = commandFactory;
			_battleUI = battleUI;
		}


		/// <summary>
		/// Selects the layout Play uses; None and any unlisted value fall through to the flat
		/// default layout.
		/// </summary>
		public enum UserOperation
		{
			None,
			TurnStart,
			UseGuardianPower,
			UseCard,
			Attack
		}
		

		public void Play(Queue<LogicResultDataBase> resultDataQueue, UserOperation operation = default(UserOperation))
		{
			switch (operation)
			{
				case UserOperation.TurnStart:
					_PlayForTurnStart(resultDataQueue);
					break;
				case UserOperation.UseCard:
					_PlayForUserCard(resultDataQueue);
					break;
				case UserOperation.UseGuardianPower:
					_PlayForUserGuardianPower(resultDataQueue);
					break;
				case UserOperation.Attack:
					_PlayForAttack(resultDataQueue);
					break;
				default:
					_PlayDefault(resultDataQueue);
					break;
			}

		}

		/// <summary>
		/// The root runs in this order: system mana and max-mana changes, with system card draws in
		/// parallel when no other result exists; then every other result; then the system draws if
		/// other results exist; and system SelfTurnStartUnlock commands last. Example: a queue of a
		/// system ChangeMana and a system DrawCard plays both side by side, while adding any
		/// non-system result moves the draw after it.
		/// </summary>
		private void _PlayForTurnStart(Queue<LogicResultDataBase> resultDataQueue)
		{
			var viewCommandRootSerial = new SerialViewCommand();
			var serialViewCommand = new SerialViewCommand();
			var parallelViewCommandWithDrawCard = new ParallelViewCommand();

			var serialViewCommandForDrawCard = new SerialViewCommand();
			var serialViewCommandForDrawCardWithMana = new SerialViewCommand();
			var serialViewCommandEnd = new SerialViewCommand();
			// Maps a group id and a view command type name to the parallel node that collects
			// them; it is new on each call, so groups never merge across Play calls.
			var groupedParallelViewCommandDict = new Dictionary<uint, Dictionary<string, ParallelViewCommand>>();

			viewCommandRootSerial.AddCommand(parallelViewCommandWithDrawCard);
			viewCommandRootSerial.AddCommand(serialViewCommand);
			parallelViewCommandWithDrawCard.AddCommand(serialViewCommandForDrawCard);

			while (resultDataQueue.Count > 0)
			{
				var result = resultDataQueue.Dequeue();
				if (result == null)
				{
					continue;
				}

				var viewCommand = _commandFactory.Build(result, _battleUI);
				var isSystemSource = result.commandSource.sourceType == ViewCommandSource.SourceType.System;
				// The branches are checked in order and three of them require a system source, so
				// a non-system DrawCard, ChangeMana, AddMaxMana or SelfTurnStartUnlock takes the
				// default path.
				if (_IsSame(CommandType.DrawCard, result.name) && isSystemSource)
				{
					serialViewCommandEnd.AddCommand(viewCommand);
				}
				else if (_IsSame(CommandType.ChangeMana, result.name) && isSystemSource)
				{
					serialViewCommandForDrawCard.AddCommand(viewCommand);
				}
				else if (_IsSame(CommandType.AddMaxMana, result.name) && isSystemSource)
				{
					serialViewCommandForDrawCard.AddCommand(viewCommand);
				}
				else if (_IsSame(CommandType.SelfTurnStartUnlock, result.name) && isSystemSource)
				{
					serialViewCommandForDrawCardWithMana.AddCommand(viewCommand);
				}
				else
				{
					_AddDefaultViewCommand(viewCommand, result, serialViewCommand, groupedParallelViewCommandDict);
				}
			}

			// A count above zero means some result took the default path, so the system draws must
			// wait until those finish; otherwise they share the parallel node with the mana
			// changes.
			if (serialViewCommand.CommandCount > 0)
			{
				viewCommandRootSerial.AddCommand(serialViewCommandEnd);
			}
			else
			{
				parallelViewCommandWithDrawCard.AddCommand(serialViewCommandEnd);
			}

			// 現状このタイミングでしか毒とスキルのロックをLogicResultDataで受け取れないため
			// SelfTurnStartUnlockViewCommandのタイミングはカードを引くのと毒可視化処理の後になる。
			// また、ロジック結果の作成は同期的に行われているためタイミング的に毒を引くよりも先に実行される(UIはDOTweenによる非同期処理)。
			// 非同期処理中にロジック結果内のスキルのロック状態が変更される可能性を加味してあらかじめ加算したスキルのロック数を保持している。
			viewCommandRootSerial.AddCommand(serialViewCommandForDrawCardWithMana);

			_viewCommandInvoker.AddCommand(viewCommandRootSerial, null);
		}

		/// <summary>
		/// The root runs each UseCardStart command in arrival order, then one parallel node holding
		/// the system mana changes beside a series of all other results, and the UseCardEnd command
		/// last.
		/// </summary>
		private void _PlayForUserCard(Queue<LogicResultDataBase> resultDataQueue)
		{
			var viewCommandRootSerial = new SerialViewCommand();
			var manaChangeViewCommand = new ParallelViewCommand();
			var serialViewCommandForOthers = new SerialViewCommand();

			var groupedParallelViewCommandDict = new Dictionary<uint, Dictionary<string, ParallelViewCommand>>();

			IViewCommand cardDeadViewCommand = null;
			while (resultDataQueue.Count > 0)
			{
				var result = resultDataQueue.Dequeue();
				if (result == null)
				{
					continue;
				}

				var viewCommand = _commandFactory.Build(result, _battleUI);
				var isSystemSource = result.commandSource.sourceType == ViewCommandSource.SourceType.System;
				if (_IsSame(CommandType.UseCardStart, result.name))
				{
					viewCommandRootSerial.AddCommand(viewCommand);
				}
				else if (_IsSame(CommandType.UseCardEnd, result.name))
				{
					// Held until the loop ends so it plays after everything else; a later
					// UseCardEnd replaces an earlier one.
					cardDeadViewCommand = viewCommand;
				}
				else if (_IsSame(CommandType.ChangeMana, result.name) && isSystemSource)
				{
					manaChangeViewCommand.AddCommand(viewCommand);
				}
				else
				{
					_AddDefaultViewCommand(viewCommand, result, serialViewCommandForOthers, groupedParallelViewCommandDict);
				}
			}

			// The other results become a single branch of the parallel node, so they play
			// alongside the mana changes rather than after them.
			manaChangeViewCommand.AddCommand(serialViewCommandForOthers);
			viewCommandRootSerial.AddCommand(manaChangeViewCommand);
			viewCommandRootSerial.AddCommand(cardDeadViewCommand);
			_viewCommandInvoker.AddCommand(viewCommandRootSerial, null);
		}

		/// <summary>
		/// Same layout as the card path, keyed on UseGuardianPowerStart and UseGuardianPowerEnd,
		/// with one extra effect command in the parallel node.
		/// </summary>
		private void _PlayForUserGuardianPower(Queue<LogicResultDataBase> resultDataQueue)
		{
			var viewCommandRootSerial = new SerialViewCommand();
			var manaChangeViewCommand = new ParallelViewCommand();
			var serialViewCommandForOthers = new SerialViewCommand();

			// 使われるパワーの情報を再生時に欲しいのに実現できないのでSideをもとにViewCommandで生成する
			IViewCommand cardDeadViewCommand = null;
			var groupedParallelViewCommandDict = new Dictionary<uint, Dictionary<string, ParallelViewCommand>>();
			while (resultDataQueue.Count > 0)
			{
				var result = resultDataQueue.Dequeue();
				if (result == null)
				{
					continue;
				}

				var viewCommand = _commandFactory.Build(result, _battleUI);
				var isSystemSource = result.commandSource.sourceType == ViewCommandSource.SourceType.System;
				if (_IsSame(CommandType.UseGuardianPowerStart, result.name))
				{
					viewCommandRootSerial.AddCommand(viewCommand);
				}
				else if (_IsSame(CommandType.UseGuardianPowerEnd, result.name))
				{
					cardDeadViewCommand = viewCommand;
				}
				else if (_IsSame(CommandType.ChangeMana, result.name) && isSystemSource)
				{
					manaChangeViewCommand.AddCommand(viewCommand);
				}
				else
				{
					_AddDefaultViewCommand(viewCommand, result, serialViewCommandForOthers, groupedParallelViewCommandDict);
				}
			}

			// The user id is read from the side attacking at the moment Play runs, so this must be
			// called before the attacking side changes. Otherwise the effect is attributed to the
			// wrong user.
			var usedUserId = BattleGameInfo.Instance.AttackingSide.UserId;
			var resultData = new LogicResultData("UseGuardianPower", CommandSource.BuildSystemCommandSource(usedUserId), null, null);
			var guardianPowerEffectCommand = new Command.Effect.UseGuardianPowerEffectCommand(resultData, _battleUI);

			manaChangeViewCommand.AddCommand(guardianPowerEffectCommand);
			manaChangeViewCommand.AddCommand(serialViewCommandForOthers);
			viewCommandRootSerial.AddCommand(manaChangeViewCommand);
			viewCommandRootSerial.AddCommand(cardDeadViewCommand);
			_viewCommandInvoker.AddCommand(viewCommandRootSerial, null);
		}

		/// <summary>
		/// The root runs each AttackStart command, then all other results in series, with grouped
		/// results in parallel nodes, and the last AttackEnd. No name here checks the source, so
		/// system mana changes get no special slot.
		/// </summary>
		private void _PlayForAttack(Queue<LogicResultDataBase> resultDataQueue)
		{
			var viewCommandRootSerial = new SerialViewCommand();
			var serialViewCommand = new SerialViewCommand();

			var groupedParallelViewCommandDict = new Dictionary<uint, Dictionary<string, ParallelViewCommand>>();

			IViewCommand subSkillEndViewCommand = null;
			while (resultDataQueue.Count > 0)
			{
				var result = resultDataQueue.Dequeue();
				if (result == null)
				{
					continue;
				}
				
				var viewCommand = _commandFactory.Build(result, _battleUI);

				if (_IsSame(CommandType.AttackStart, result.name))
				{
					viewCommandRootSerial.AddCommand(viewCommand);
				}
				else if (_IsSame(CommandType.AttackEnd, result.name))
				{
					subSkillEndViewCommand = viewCommand;
				}
				else
				{
					_AddDefaultViewCommand(viewCommand, result, serialViewCommand, groupedParallelViewCommandDict);
				}
			}

			viewCommandRootSerial.AddCommand(serialViewCommand);
			viewCommandRootSerial.AddCommand(subSkillEndViewCommand);
			_viewCommandInvoker.AddCommand(viewCommandRootSerial, null);
		}

		/// <summary>
		/// Every result takes the default path straight into the root, which gives one flat series
		/// with grouped parallel nodes.
		/// </summary>
		private void _PlayDefault(Queue<LogicResultDataBase> resultDataQueue)
		{
			var viewCommandRootSerial = new SerialViewCommand();

			var groupedParallelViewCommandDict = new Dictionary<uint, Dictionary<string, ParallelViewCommand>>();

			while (resultDataQueue.Count > 0)
			{
				var result = resultDataQueue.Dequeue();
				if (result == null)
				{
					continue;
				}

				var viewCommand = _commandFactory.Build(result, _battleUI);
				_AddDefaultViewCommand(viewCommand, result, viewCommandRootSerial, groupedParallelViewCommandDict);
			}

			_viewCommandInvoker.AddCommand(viewCommandRootSerial, null);
		}

		/// <summary>
		/// A grouped result joins the parallel node for its group id and its view command's runtime
		/// type, which is placed in the series where that pair first appeared. Example: grouped
		/// results that build types A, X, A, B, where X has no group, give parallel(A, A), X,
		/// parallel(B). An ungrouped result is appended in order.
		/// </summary>
		private void _AddDefaultViewCommand(IViewCommand viewCommand, LogicResultDataBase logicCommandResult, SerialViewCommand serialViewCommand, Dictionary<uint, Dictionary<string, ParallelViewCommand>> parallelViewCommandDict)
		{
			if (logicCommandResult.HasValidGroupId)
			{
				var groupId = logicCommandResult.groupId;
				// The full runtime type name of the built command is the key, so grouping depends
				// on the class the factory returns, not on the result name.
				var activeCommandName = viewCommand.GetType().ToString();

				var groupedParallelViewCommand = _SetAndGetGroupedParallelViewCommand(groupId, activeCommandName, serialViewCommand, parallelViewCommandDict);
				groupedParallelViewCommand.AddCommand(viewCommand);
			}
			else
			{
				serialViewCommand.AddCommand(viewCommand);
			}
		}

		/// <summary>
		/// True when any entry matches by _IsSame; an empty array gives false.
		/// </summary>
		private bool _ContainsType(string name, CommandType[] commandTypes)
		{
			foreach (var commandType in commandTypes)
			{
				if (_IsSame(commandType, name))
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Compares the enum member name with the result name exactly and case-sensitively, so a
		/// name that differs in any character matches no branch.
		/// </summary>
		private bool _IsSame(CommandType skillType, string name)
		{
			return skillType.ToString().Equals(name);
		}

		/// <summary>
		/// Creates the inner map and the parallel node on first use. The node is appended to the
		/// parent series at that moment, which fixes its position, and later calls return the same
		/// node.
		/// </summary>
		private ParallelViewCommand _SetAndGetGroupedParallelViewCommand(uint groupId, string commandName, SerialViewCommand parentSerialViewCommand, Dictionary<uint, Dictionary<string, ParallelViewCommand>> parallelViewCommandDict)
		{
			if (!parallelViewCommandDict.ContainsKey(groupId))
			{
				parallelViewCommandDict[groupId] = new Dictionary<string, ParallelViewCommand>();
			}

			if (!parallelViewCommandDict[groupId].ContainsKey(commandName))
			{
				var parallelCommand = new ParallelViewCommand();
				parentSerialViewCommand.AddCommand(parallelCommand);
				parallelViewCommandDict[groupId][commandName] = parallelCommand;
			}

			return parallelViewCommandDict[groupId][commandName];
		}
	}
}
