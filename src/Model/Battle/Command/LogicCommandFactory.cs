/*
 * Creates commands by name through reflection. The name is inserted into a fixed
 * namespace-and-suffix pattern, the type is resolved with Type.GetType, and its constructor that
 * takes the CommandBuildInfo is invoked.
 */
using System;

namespace Mana.Model.Battle.Command {
    public class LogicCommandFactory {

        private const string CLASS_FULL_NAME_FORMAT = "Mana.Model.Battle.Command.{0}Command";

        public LogicCommandFactory() { }

        public static ILogicCommand Build(CommandBuildInfo commandBuildInfo) {
            // For example, a CommandName of "Heal" gives "Mana.Model.Battle.Command.HealCommand".
            string classFullName = string.Format(CLASS_FULL_NAME_FORMAT, commandBuildInfo.CommandName);
            Type commandType = Type.GetType(classFullName);
            // An unresolved name raises NotImplementedException carrying the full class name.
            if (commandType == null) {
                throw new NotImplementedException(classFullName);
            }
            // The type needs a public constructor that accepts a CommandBuildInfo; otherwise
            // CreateInstance throws MissingMethodException.
            ILogicCommand result = (ILogicCommand)Activator.CreateInstance(commandType, commandBuildInfo);
            return result;
        }
    }
}
