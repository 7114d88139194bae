/*
 * Holds a single private Avatar field and nothing else; the notes below link its presence to
 * avoiding AvatorMissing.
 */
using UnityEngine;

namespace Mana.GameComponent.Common
{
    // イベント用に改修した際に、potectedだったArmatureのハンドラを再登録していたのが原因
    // そのので、アニメーションにイベントを設定してGameObjectがAnimatorを持っていると、AvatorMissingがおきる
    // ForceEngineCodeReferenceクラスを削除するとAvatorMissingがおきるようになる
    public class ForceEngineCodeReference
    {
        private UnityEngine.Avatar avator;
    }
}
