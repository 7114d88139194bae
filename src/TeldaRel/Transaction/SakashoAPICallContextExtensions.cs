/*
 * Adapts a Sakasho call context to UniRx's ICancelable, so each request's SendSakashoRequest can
 * return it; disposing the wrapper cancels the call.
 */
using UniRx;

namespace TeldaRel.Transaction
{
	public static class SakashoAPICallContextExtensions
	{
		/// <summary>
		/// Disposing the result cancels the call.
		/// </summary>
		public static ICancelable ToCancelable(this SakashoAPICallContext context)
		{
			return new CallCancelable(context);
		}

		private class CallCancelable : ICancelable
		{
			private readonly SakashoAPICallContext _context;

			public CallCancelable(SakashoAPICallContext context)
			{
				_context = context;
			}

			/// <summary>
			/// Read from the context, so a call cancelled by other code also reads as disposed.
			/// </summary>
			public bool IsDisposed { get { return _context.IsCancelled; } }

			public void Dispose()
			{
				_context.Cancel();
			}
		}
	}
}
