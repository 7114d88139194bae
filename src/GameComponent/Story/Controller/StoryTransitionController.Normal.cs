using System;
using System.Linq;
using DnTransaction.Step.DnGameData;
using MIDEFEN.Domain.TransactionObject.SakashoGetAchievement;
using MIDEFEN.Repository;
using MIDEFEN.S2BattleCalculation.PBuild;
using TeldaRel.Transaction;
using DnTransaction.Step.DnHttp;
using Mana.GameComponent;
using Mana.GameComponent.Common;
using Mana.GameComponent.Common.UI.BackKey;
using Mana.GameComponent.Common.Device;
using Mana.GameComponent.Common.Sound;
using Mana.GameComponent.Common.UI.Modal;
using Mana.GameComponent.Deck.UI.Modal;
using Mana.GameComponent.Induction.UI.Modal;
using Mana.GameComponent.Story.Exception;
using Mana.GameComponent.Story.UI.Common;
using Mana.Extension;
using Mana.Framework.GameComponent;
using Mana.GameComponent.Story.UI.ViewState;
using Mana.GameComponent.Story.UI.Modal;
using Mana.GameComponent.Story.UI.WorldSelect;
using Mana.GameComponent.Tutorial;
using Mana.Library;
using Mana.Model.Achievement;
using Mana.Model.Battle;
using Mana.Model.Card;
using Mana.Model.Deck;
using Mana.Model.BattleData;
using Mana.Model.EffectCue;
using Mana.Model.Induction;
using Mana.Model.MasterData;
using Mana.Model.SceneParameter;
using Mana.Model.Scenes.Retirement;
using Mana.Model.Story;
using Mana.Model.Tutorial;
using Mana.Service.Contract.MasterData;
using Mana.Service.Deck.Logic;
using Mana.Service.Profile.Logic;
using Mana.Service.Profile.Logic.Collaborator;
using Mana.Service.PollingData.Story;
using Mana.Service.Story.Logic;
using Mana.Service.Story.Logic.Collaborator;
using S2.BattleWinOrLoseValidation;
using UnityEngine;
using UniRx;
using UnityEngine.UI;
using TeldaRel;
using Mana.Service.Achievement;
using Mana.GameComponent.Achievement;
using Mana.GameComponent.Achievement.UI;
using Mana.Model.Achievement.Exception;

using AchievementAPI = MIDEFEN.Domain.TransactionObject.SakashoGetAchievement;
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
            // Starts from a single Unit so the achievement list load runs only on subscription;
            // the result is reduced to Unit because callers only need completion.
            return Observable.ReturnUnit()
                .SelectMany(_ => GameSingleton<AchievementManager>.Instance.InitializeAllAchievementListAsObservable())
                .AsUnitObservable();

        }
    }
}
