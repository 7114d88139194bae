/*
 * Builds TutorialBattleAnimationModel objects for a mock repository by joining each animation row
 * cached by the base class with the text row of the same ID. PutFixtures loads the animation table
 * through the base, then the text table named with "TextMaster" in place of "Master". CreateById
 * takes trigger, background, limit-mode, voice and per-slot layout data from the master row and
 * the on-screen strings from the text row. CreateAll applies CreateById to every cached entry.
 */
using System.Collections.Generic;
using System.Linq;
using Mana.Dao.MasterData;
using Mana.Model.MasterData;
using Mana.Repository.MasterData;

namespace Mana.Repository.MasterData.Mock
{
    public class MockTutorialBattleAnimationRepository : MockMasterDaoRepositoryBase<TutorialBattleAnimationMaster, TutorialBattleAnimationMasterEntry, TutorialBattleAnimationModel>
   {
       #region fields

       /// <summary>
       /// Animation text rows keyed by animation ID. CreateById reads them, and only PutFixtures
       /// fills them.
       /// </summary>
       private Dictionary<uint, TutorialBattleAnimationTextMasterEntry> _cachedTextDaoEntry = new Dictionary<uint, TutorialBattleAnimationTextMasterEntry>();

       #endregion

       #region constructor

       public MockTutorialBattleAnimationRepository()
       {
       }

       #endregion

       #region implementation

       public override void PutFixtures(string tableName)
       {
            base.PutFixtures(tableName);

            // For example, "TutorialBattleAnimationMaster" becomes
            // "TutorialBattleAnimationTextMaster".
            this._LoadText<TutorialBattleAnimationTextMasterEntry>(tableName.Replace("Master", "TextMaster"), this._cachedTextDaoEntry);
       }

       public override TutorialBattleAnimationModel CreateById(uint id)
       {
            // ID 0 returns null.
            if (id == 0) {
                return null;
            }

            TutorialBattleAnimationMasterEntry entry = this._cachedDaoEntry[id];
            if (entry == null) {
                return null;
            }
            // Throws KeyNotFoundException if the text table has no row for this ID.
            TutorialBattleAnimationTextMasterEntry textEntry = this._cachedTextDaoEntry[id];
            
            // The three view slots use action type, position text and image ID from the master
            // row, and main and sub text from the text row. Both are passed in slot order 1, 2, 3.
            TutorialBattleAnimationModel model = new TutorialBattleAnimationModel(
                entry.ID, 
                entry.AnimationId, 
                entry.GroupId, 
                entry.BattleTrigger, 
                entry.TriggerTurnNum, 
                entry.TriggerParamId, 
                entry.BackgroundType, 
                entry.LimitModeType, 
                entry.LimitModeDetailText, 
                entry.VoiceName, 
                entry.ViewActionType1, 
                entry.ViewPositionText1, 
                entry.ViewImageId1, 
                entry.ViewActionType2, 
                entry.ViewPositionText2, 
                entry.ViewImageId2, 
                entry.ViewActionType3, 
                entry.ViewPositionText3, 
                entry.ViewImageId3, 
                textEntry.ViewMainText1, 
                textEntry.ViewSubText1, 
                textEntry.ViewMainText2, 
                textEntry.ViewSubText2, 
                textEntry.ViewMainText3, 
                textEntry.ViewSubText3
            );
            
            return model;
       }

       public override List<TutorialBattleAnimationModel> CreateAll()
       {
            // Gives one element per cached entry, in GetAllEntries order, with null for an ID of
            // 0.
            return this.GetAllEntries()
                .Select(entry => this.CreateById(entry.ID))
                .ToList();
       }
       #endregion
   }
}
