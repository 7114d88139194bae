/*
 * Three accessors give typed, uint-keyed access to FlatBuffers master tables for title text,
 * tutorial battle animation text and UI localization text. Each class gives its base class a Parse
 * step that wraps a raw byte array in the matching master type. Each also has a BuildAllIndex that
 * builds no index but still signals completion on the main thread.
 */
using System;
using UniRx;

namespace Mana.MasterContext
{
    public class TitleTextMasterAccessor : MIDEFEN.Repository.FlatBuffersAccessorBase<Mana.Dao.MasterData.TitleTextMaster, Mana.Dao.MasterData.TitleTextMasterEntry, uint>, MIDEFEN.Repository.IFlatBuffersAccessor<Mana.Dao.MasterData.TitleTextMaster, Mana.Dao.MasterData.TitleTextMasterEntry, uint>, Mana.MasterContext.ITitleTextMasterAccessor, MIDEFEN.Repository.IDaoAccessor<Mana.Dao.MasterData.TitleTextMaster, Mana.Dao.MasterData.TitleTextMasterEntry, uint>
    {
        /// <summary>
        /// Hands the bytes straight to the master constructor, with no checks of its own.
        /// </summary>
        protected override Mana.Dao.MasterData.TitleTextMaster Parse(byte[] source)
        {
            return new Mana.Dao.MasterData.TitleTextMaster(source);
        }
        
        /// <summary>
        /// Observable.Start runs the empty action on UniRx's default scheduler, emits one Unit and
        /// completes. ObserveOnMainThread moves both onto the main thread, so subscribers run
        /// there.
        /// </summary>
        public IObservable<UniRx.Unit> BuildAllIndex()
        {
            return UniRx.Observable.Start(() => {}).ObserveOnMainThread();
        }
    }
    public class TutorialBattleAnimationTextMasterAccessor : MIDEFEN.Repository.FlatBuffersAccessorBase<Mana.Dao.MasterData.TutorialBattleAnimationTextMaster, Mana.Dao.MasterData.TutorialBattleAnimationTextMasterEntry, uint>, MIDEFEN.Repository.IFlatBuffersAccessor<Mana.Dao.MasterData.TutorialBattleAnimationTextMaster, Mana.Dao.MasterData.TutorialBattleAnimationTextMasterEntry, uint>, Mana.MasterContext.ITutorialBattleAnimationTextMasterAccessor, MIDEFEN.Repository.IDaoAccessor<Mana.Dao.MasterData.TutorialBattleAnimationTextMaster, Mana.Dao.MasterData.TutorialBattleAnimationTextMasterEntry, uint>
    {
        /// <summary>
        /// Like the title text Parse, the byte array goes unchanged into the constructor.
        /// </summary>
        protected override Mana.Dao.MasterData.TutorialBattleAnimationTextMaster Parse(byte[] source)
        {
            return new Mana.Dao.MasterData.TutorialBattleAnimationTextMaster(source);
        }
        
        /// <summary>
        /// Builds nothing; emits one Unit on the main thread, then completes.
        /// </summary>
        public IObservable<UniRx.Unit> BuildAllIndex()
        {
            return UniRx.Observable.Start(() => {}).ObserveOnMainThread();
        }
    }
    public class UILocalizationTextMasterAccessor : MIDEFEN.Repository.FlatBuffersAccessorBase<Mana.Dao.MasterData.UILocalizationTextMaster, Mana.Dao.MasterData.UILocalizationTextMasterEntry, uint>, MIDEFEN.Repository.IFlatBuffersAccessor<Mana.Dao.MasterData.UILocalizationTextMaster, Mana.Dao.MasterData.UILocalizationTextMasterEntry, uint>, Mana.MasterContext.IUILocalizationTextMasterAccessor, MIDEFEN.Repository.IDaoAccessor<Mana.Dao.MasterData.UILocalizationTextMaster, Mana.Dao.MasterData.UILocalizationTextMasterEntry, uint>
    {
        /// <summary>
        /// The whole byte array becomes the localization master.
        /// </summary>
        protected override Mana.Dao.MasterData.UILocalizationTextMaster Parse(byte[] source)
        {
            return new Mana.Dao.MasterData.UILocalizationTextMaster(source);
        }
        
        /// <summary>
        /// Emits one Unit and completes, both on the main thread, without building any index.
        /// </summary>
        public IObservable<UniRx.Unit> BuildAllIndex()
        {
            return UniRx.Observable.Start(() => {}).ObserveOnMainThread();
        }
    }
}
