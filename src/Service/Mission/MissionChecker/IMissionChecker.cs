/*
 * Initialize takes the target missions and a parameter; Execute then returns UserMissionModel
 * values.
 */
using System.Collections.Generic;
using Mana.Model.PlayerData;

namespace Mana.Service.Mission.MissionChecker
{
    public interface IMissionChecker
    {
        void Initialize(IEnumerable<UserMissionModel> targetModels, IMissionCheckerParameter parameter);

        IEnumerable<UserMissionModel> Execute();
    }
}
