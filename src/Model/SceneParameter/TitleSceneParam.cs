/*
 * Title scene parameters; it adds nothing beyond the base tutorial step.
 */
namespace Mana.Model.SceneParameter
{
	public class TitleSceneParam : SceneParam
	{
        public TitleSceneParam()
        {

        }
	}
}
