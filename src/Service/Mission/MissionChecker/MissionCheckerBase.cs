using System.Collections.Generic;
using System.Linq;
using Mana.Model.PlayerData;

namespace Mana.Service.Mission.MissionChecker
{
	/// <summary>
	/// Progresses each target mission by what the parameter says happened; returns the missions that moved.
	/// </summary>
	public abstract class MissionCheckerBase : IMissionChecker
	{
		private List<UserMissionModel> _targetModels = new List<UserMissionModel>();

		protected IMissionCheckerParameter Parameter { get; private set; }

		public void Initialize(IEnumerable<UserMissionModel> targetModels, IMissionCheckerParameter parameter)
		{
			_targetModels = targetModels.ToList();
			Parameter = parameter;
		}

		/// <summary>
		/// How far the mission moves (0: not at all).
		/// </summary>
		protected abstract int Progress(UserMissionModel model);

		public IEnumerable<UserMissionModel> Execute()
		{
			var progressed = new List<UserMissionModel>();
			foreach (var model in _targetModels)
			{
				var num = Progress(model);
				if (num > 0)
				{
					model.AddCurrentNum(num);
					progressed.Add(model);
				}
			}
			return progressed;
		}
	}

	/// <summary>
	/// Counts: the mission adds what the parameter counts (1 deck saved, the dust got, ...).
	/// </summary>
	public class CountMissionChecker : MissionCheckerBase
	{
		private readonly System.Func<IMissionCheckerParameter, UserMissionModel, int> _count;

		public CountMissionChecker(System.Func<IMissionCheckerParameter, UserMissionModel, int> count)
		{
			_count = count;
		}

		protected override int Progress(UserMissionModel model)
		{
			return System.Math.Max(0, _count(Parameter, model));
		}
	}

	/// <summary>
	/// Reaches: the mission's progress is the highest value reached (a rank, a run of wins).
	/// </summary>
	public class ReachMissionChecker : MissionCheckerBase
	{
		private readonly System.Func<IMissionCheckerParameter, UserMissionModel, int> _reached;

		public ReachMissionChecker(System.Func<IMissionCheckerParameter, UserMissionModel, int> reached)
		{
			_reached = reached;
		}

		protected override int Progress(UserMissionModel model)
		{
			return System.Math.Max(0, _reached(Parameter, model) - model.CurrentNum);
		}
	}
}
