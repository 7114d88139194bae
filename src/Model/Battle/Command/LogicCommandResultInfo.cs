/*
 * Bundles what one logic command produced: a queue of result data, a queue of child commands to
 * run after it, and a flag saying whether a state-based action check should follow. Every other
 * constructor chains into the four-argument one, which is the only place the flag is computed. The
 * single-result overloads wrap their item through _ToQueue, so a null result means an empty queue.
 * The overload that takes child commands passes its isBreakStack argument into the
 * shouldCheckStateBasedActionIfNoResult slot.
 */
using System.Collections.Generic;

namespace Mana.Model.Battle.Command
{
	/// <summary>
	/// LogicCommand処理結果情報。
	/// </summary>
	public class LogicCommandResultInfo
	{
		/// <summary>
		/// コンストラクタ。
		/// </summary>
		/// <param name="shouldCheckStateBasedActionIfNoResult">処理結果情報無い場合、行為原理判定を行うかどうか。</param>
		public LogicCommandResultInfo( bool shouldCheckStateBasedActionIfNoResult = false )
		: this( new Queue< LogicResultDataBase >(), new Queue< ILogicCommand >(), shouldCheckStateBasedActionIfNoResult, false )
		{
		}

		/// <summary>
		/// One result (none when null), no child commands.
		/// </summary>
		public LogicCommandResultInfo( LogicResultDataBase logicResultData, bool shouldCheckStateBasedActionIfNoResult = false )
		: this( _ToQueue( logicResultData ), new Queue< ILogicCommand >(), shouldCheckStateBasedActionIfNoResult, false )
		{
		}

		/// <summary>
		/// One result (none when null) and the child commands to run after it.
		/// </summary>
		public LogicCommandResultInfo( LogicResultDataBase logicResultData, Queue< ILogicCommand > childLogicCommandQueue, bool isBreakStack = false )
		: this( _ToQueue( logicResultData ), childLogicCommandQueue ?? new Queue< ILogicCommand >(), isBreakStack, false )
		{
		}

		/// <summary>
		/// Wraps at most one result in a fresh queue, so the single-result constructors can share
		/// the queue-based constructor.
		/// </summary>
		private static Queue< LogicResultDataBase > _ToQueue( LogicResultDataBase logicResultData )
		{
			var queue = new Queue< LogicResultDataBase >();
			// A null result is left out rather than enqueued, so the Count read on the flag line
			// is zero for "no result" and consumers never dequeue null.
			if ( logicResultData != null ) {
				queue.Enqueue( logicResultData );
			}
			return queue;
		}

		/// <summary>
		/// コンストラクタ。
		/// </summary>
		/// <param name="logicResultDataQueue">処理結果情報リスト。</param>
		/// <param name="shouldCheckStateBasedActionIfNoResult">処理結果情報無い場合、行為原理判定を行うかどうか。</param>
		public LogicCommandResultInfo(
			Queue< LogicResultDataBase > logicResultDataQueue, bool shouldCheckStateBasedActionIfNoResult = false )
		: this( logicResultDataQueue, new Queue< ILogicCommand >(), shouldCheckStateBasedActionIfNoResult, false )
		{
		}

		/// <summary>
		/// コンストラクタ。
		/// </summary>
		/// <param name="logicResultDataQueue">処理結果情報リスト。</param>
		/// <param name="childLogicCommandQueue">子供のLogicCommandリスト。</param>
		/// <param name="shouldCheckStateBasedActionIfNoResult">処理結果情報無い場合、行為原理判定を行うかどうか。</param>
		public LogicCommandResultInfo(
			Queue< LogicResultDataBase > logicResultDataQueue,
			Queue< ILogicCommand > childLogicCommandQueue,
			bool shouldCheckStateBasedActionIfNoResult = false,
			bool shouldSkipStateBasedActionCheck = false )
		{
			// The result queue must exist because its Count is read below. The child queue is not
			// checked here, so a caller using this constructor directly may store null.
			MANA_ASSERT.IsNotNull( logicResultDataQueue , string.Empty );
			this.LogicResultDataQueue     = logicResultDataQueue;
			this.ChildLogicCommandQueue   = childLogicCommandQueue;
			// The skip flag overrides everything. Otherwise, any result forces a check, and an
			// empty queue checks only on request. For example, one result with both flags false
			// gives true, an empty queue with ifNoResult true gives true, and skip true gives
			// false.
			ShouldCheckStateBasedAction = !shouldSkipStateBasedActionCheck && ( shouldCheckStateBasedActionIfNoResult || ( logicResultDataQueue.Count > 0 ) );
		}

		//! 処理結果情報Queue
		public Queue< LogicResultDataBase > LogicResultDataQueue { get; private set; }

		//! 子供のLogicCommandQueue
		public Queue< ILogicCommand > ChildLogicCommandQueue { get; private set; }

		//! 行為原理判定を行うかどうか。
		public bool ShouldCheckStateBasedAction { get; private set; }
	}
}
