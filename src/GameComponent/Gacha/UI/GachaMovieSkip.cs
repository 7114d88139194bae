/*
 * Invisible tap target: the graphic clears its mesh so nothing is drawn, and OnClick forwards each
 * tap to the onClick delegate, which is a no-op by default.
 */
using System;
using UnityEngine.UI;

namespace Mana.GameComponent.Gacha.UI
{
    /// <summary>
    /// ガチャスキップ用Graphic
    /// 1タップにつき1回のみ処理を行いたいときはこれを使用する
    /// </summary>
    public class GachaMovieSkip : Graphic
    {
        /// <summary>タップ時処理</summary>
        public Action onClick = delegate { };

        protected override void OnPopulateMesh(VertexHelper vh)
        {
            base.OnPopulateMesh(vh);
            // メッシュを変えたくないが、Unity側の補完が効かなくなるのでその場しのぎの処理を入れておく
            vh.Clear();
        }

        public void OnClick()
        {
            onClick.Invoke();
        }
    }
}
