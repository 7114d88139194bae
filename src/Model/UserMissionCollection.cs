/*
 * Keeps a player's missions in a list and offers filtered views of the ones that can be challenged
 * and the ones already cleared.
 */
using System.Collections.Generic;
using System.Linq;
using Mana.Model.PlayerData;

namespace Mana.Model
{
    public class UserMissionCollection
    {
        public UserMissionCollection(IEnumerable<UserMissionModel> playerMissionModelList)
        {
            // ToList copies the sequence into a new list, so later Add calls leave the caller's
            // collection untouched.
            Entities = playerMissionModelList.ToList();
        }

        public List<UserMissionModel> Entities { get; private set; }

        public IEnumerable<UserMissionModel> ChallengableList
        {
            // Filtered anew on each enumeration, and CanChallenge may reset expired daily missions
            // while it runs.
            get { return Entities.Where(model => model.CanChallenge()); }
        }

        public IEnumerable<UserMissionModel> AchievedList
        {
            get { return Entities.Where(model => model.IsClear()); }
        }

        public void Add(UserMissionModel model)
        {
            Entities.Add(model);
        }
    }
}
