/*
 * Abstract base for extra data attached to a following skill; it has only a protected constructor.
 */
namespace Mana.Model.Battle.Command.FollowingSkillAdditionalInfo
{
	/// <summary>
	/// コマンドの追随スキルの情報基底
	/// </summary>
	public abstract class FollowingSkillAdditionalInfoBase
	{
		protected FollowingSkillAdditionalInfoBase() {
		}
	}
}
