using System.Collections.Generic;
using UniRx;

namespace MIDEFEN.DomainEvents
{
	/// <summary>
	/// Passes a raised event to every callback registered for its type (or a type it derives from or implements).
	/// </summary>
	public static class DomainEvents
	{
		private class Registration
		{
			public System.Type Type;
			public System.Delegate Callback;
			public System.Action<object> Invoke;
		}

		private static readonly List<Registration> registrations = new List<Registration>();

		/// <summary>
		/// Disposing the result unregisters the callback.
		/// </summary>
		public static System.IDisposable RegisterCallback<T>(System.Action<T> callback)
		{
			var registration = new Registration { Type = typeof(T), Callback = callback, Invoke = e => callback((T)e) };
			registrations.Add(registration);
			return Disposable.Create(() => registrations.Remove(registration));
		}

		public static void UnregisterCallback<T>(System.Action<T> callback)
		{
			registrations.RemoveAll(r => r.Type == typeof(T) && Equals(r.Callback, callback));
		}

		public static void Raise<T>(T domainEvent)
		{
			foreach (var registration in registrations.ToArray())
			{
				if (registration.Type.IsInstanceOfType(domainEvent))
				{
					registration.Invoke(domainEvent);
				}
			}
		}
	}
}
