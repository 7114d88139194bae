/*
 * Bundles a user's profile model, the current title and the list of titles into one object with
 * read-only access.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Mana.Model.MasterData;
using Mana.Model.PlayerData;

namespace Mana.Model.Profile
{
    public class UserProfile
    {
        private List<TitleModel> _titleModelList = new List<TitleModel>();

        public UserProfile(
            UserProfileModel userProfileModel,
            TitleModel currentTitleModel,
            List<TitleModel> titleModelList)
        {
            UserProfileModel = userProfileModel;
            CurrentTitleModel = currentTitleModel;
            _titleModelList = titleModelList;
        }

        public UserProfileModel UserProfileModel { get; private set; }

        public TitleModel CurrentTitleModel { get; private set; }

        public ReadOnlyCollection<TitleModel> TitleModelList
        {
            // AsReadOnly wraps the list passed to the constructor without copying it, so later
            // changes to that list still show through here.
            get { return _titleModelList.AsReadOnly(); }
        }
    }
}
