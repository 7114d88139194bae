/*
 * Holds the check step that Initialize runs when the achievement manager is not yet initialized:
 * an observable that loads the full achievement list and reports only completion.
 */
using System;
using System.Linq;
using MIDEFEN.Repository;
using TeldaRel.Transaction;
using Mana.GameComponent;
using Mana.GameComponent.Common;
using Mana.GameComponent.Common.UI.BackKey;
using Mana.GameComponent.Common.Sound;
using Mana.GameComponent.Common.UI.Modal;
using Mana.GameComponent.Deck.UI.Modal;
using Mana.GameComponent.Story.UI.Common;
using Mana.Framework.GameComponent;
using static Mana.GameComponent.Story.UI.ViewState;
using Mana.GameComponent.Story.UI.Modal;
using Mana.GameComponent.Story.UI.WorldSelect;
using Mana.GameComponent.Tutorial;
using Mana.Library;
using Mana.Model.Battle;
using Mana.Model.Card;
using Mana.Model.Deck;
using Mana.Model.Induction;
using Mana.Model.MasterData;
using Mana.Model.SceneParameter;
using Mana.Model.Story;
using Mana.Model.Tutorial;
using Mana.Service.Deck.Logic;
using UnityEngine;
using UniRx;
using Mana.GameComponent.Achievement;
using UnityEngine.UI;
using TeldaRel;

using Ionic.Zlib;

namespace Mana.GameComponent.Story.Controller
{
    partial class StoryTransitionController
    {
        //--- Process ---

        /// <summary>
        /// チェック処理
        /// </summary>
        private IObservable<Unit> _CheckProcess()
        {
            // The load call sits inside SelectMany, so it runs only when the observable is
            // subscribed; AsUnitObservable drops the loaded data so the caller sees Unit.
            return Observable.ReturnUnit()
                .SelectMany(_ => GameSingleton<AchievementManager>.Instance.InitializeAllAchievementListAsObservable())
                .AsUnitObservable();

        }
    }
}
