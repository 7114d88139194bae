using System;
using UniRx;

namespace Mana.Library
{
	/// <summary>
	/// Runs a callback later on the frame loop.
	/// </summary>
	public static class CoroutineUtil
	{
		/// <summary>
		/// Calls the callback on the next frame, so whatever this frame still does runs first.
		/// </summary>
		public static IDisposable CallWaitForOneFrame(Action callback)
		{
			return Observable.Return(Unit.Default)
				.DelayFrame(1)
				.Subscribe(_ =>
				{
					if (callback != null)
					{
						callback();
					}
				});
		}
	}
}
