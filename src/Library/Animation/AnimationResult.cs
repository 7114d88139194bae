/*
 * One-way completion flag: IsDone starts false, Done sets it true, and nothing here resets it.
 */
namespace Mana.Library.Animation
{
	/// <summary>
	/// アニメーションの処理結果
	/// </summary>
	public class AnimationResult
	{
		public bool IsDone { get; private set; }

		public void Done()
		{
			this.IsDone = true;
		}
	}
}
