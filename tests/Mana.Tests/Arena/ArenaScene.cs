using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Mana.Dao.MasterData;
using Mana.GameComponent.Common;
using Mana.Model.SceneParameter;
using Mana.Start;
using Mana.Tests.Services;
using UnityEngine;
using UnityEngine.SceneManagement;
using static Mana.Tests.MasterRows;

namespace Mana.Tests.Arena
{
    /// <summary>
    /// What the arena and colosseum scene tests share: the scene entered by a scene switch as the main menu does it,
    /// built by the start; a switch to the battle scene is kept (its parameter) instead of building the battle.
    /// </summary>
    internal static class ArenaScene
    {
        /// <summary>The battle scene parameters handed over by the scene switches to the battle since the scene opened.</summary>
        public static readonly List<BattleSceneParam> Battles = new List<BattleSceneParam>();

        /// <summary>
        /// The master tables the scene reads beside the pick and reward tables, the realtime server of this game (given to
        /// the server stand-in and read by the title's master data step), and the store's gem entry fee (product label
        /// 40001, paid in gems).
        /// </summary>
        public static void LoadSceneMasters(int gemFee = 150)
        {
            Mana.Service.Sakasho.Payment.SakashoGetProductsProcess.ResetProcessCache();
            SakashoServer.Products.Add(new Dictionary<string, object> { ["id"] = 401L, ["currency_id"] = 100L, ["price"] = (long)gemFee, ["label"] = 40001L, ["product_type"] = 1L });
            ServerSession.GiveMasters(new TeldaRel.Transaction.Dao[]
            {
                new MultiplayServerMaster(new ArrayList
                {
                    Row(("ID", 1L), ("SakashoGameId", SakashoLoginSetting.SakashoGameId), ("MultiplayServerAppId", "mana-app")),
                }),
                new TutorialBattleAnimationMaster(new ArrayList()),
                new BannerMaster(new ArrayList()),
            });
            ServerSession.LoadMasters();
        }

        /// <summary>
        /// Switches to the scene as the game does (SceneSwitcher with the scene's parameter), the start building it, and
        /// runs frames until its screens stand.
        /// </summary>
        public static GameObject Enter(Scenes scene, SceneParam param = null, int frames = 30)
        {
            Program.UseResources();
            Battles.Clear();
            SceneManager.SceneLoader = name =>
            {
                if (name == SceneSwitcher.GetSceneName(Scenes.Battle))
                {
                    Battles.Add((BattleSceneParam)TeldaRel.Scene.SceneSwitchManager.GetParameterAndDelete());
                    return;
                }
                Program.BuildScene(name);
            };
            SceneSwitcher.SwitchScene(scene, param);
            EngineLoop.RunFrames(frames);
            return UnityEngine.Object.FindObjectsOfType<Mana.Scene.SceneRoot>().Single().gameObject;
        }

        /// <summary>The scene switches go nowhere again (the next test builds its own).</summary>
        public static void Leave()
        {
            SceneManager.SceneLoader = null;
        }

        public static string Errors()
        {
            return string.Join("\n", EngineLoop.Exceptions.Select(e => e.ToString()));
        }

        /// <summary>A serialized field of a screen object (what the scene file set), for reading what it shows.</summary>
        public static T Field<T>(object owner, string name)
        {
            for (System.Type t = owner.GetType(); t != null; t = t.BaseType)
            {
                var field = t.GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.DeclaredOnly);
                if (field != null)
                {
                    return (T)field.GetValue(owner);
                }
            }
            throw new System.MissingFieldException(owner.GetType().Name, name);
        }
    }
}
