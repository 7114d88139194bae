/*
 * Builds the view command for a logic result by reflection. The effect name fills in the Effect
 * namespace class pattern, and the matching type is created with the result data and BattleUI. A
 * name with no matching type falls back to NotImplementedEffectCommand, which also receives the
 * name.
 */
using Mana.Model.Battle.Command;
using System;

namespace Mana.GameComponent.Battle.Command
{
    public class ViewCommandFactory
    {
        private const string CLASS_FULL_NAME_FORMAT = "Mana.GameComponent.Battle.Command.Effect.{0}EffectCommand";

        public ViewCommandFactory()
        {
        }

        public IViewCommand Build(LogicResultDataBase resultData, BattleUI battleUI)
        {
            return Build(resultData.name, resultData, battleUI);
        }

        public IViewCommand Build(string effectCommandName, LogicResultDataBase resultData, BattleUI battleUI)
        {
            var effectCommandClassName = string.Format(CLASS_FULL_NAME_FORMAT, effectCommandName);
            // Type.GetType with a bare full name searches only the calling assembly and the core
            // library, so effect command classes must be in the same assembly as this factory.
            var classType = Type.GetType(effectCommandClassName);
            if (classType == null)
            {
                classType = Type.GetType(string.Format(CLASS_FULL_NAME_FORMAT, "NotImplemented"));
                return (IViewCommand)Activator.CreateInstance(classType, resultData, battleUI, effectCommandName);
            }
            
            var ret = (IViewCommand)Activator.CreateInstance(classType, resultData, battleUI);
            return ret;
        }
    }
}
