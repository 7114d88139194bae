using Mana.Model.Battle.Command;
using Config = Mana.Model.Config;

namespace Mana.Model.Battle.Command
{
    /// <summary>
    /// 対象にバリアのパッシブ能力を付与するスキルコマンド。
    /// </summary>
    public class BarrierSkillCommand : GivePassiveAbilitySkillCommand
    {
        /// <summary>コンストラクター</summary>
        public BarrierSkillCommand(CommandBuildInfo commandBuildInfo)
            : base((SubSkillCommandBuildInfo)commandBuildInfo)
        {
        }
    }
}
