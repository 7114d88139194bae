/*
 * Contract for a list cell that Initialize gives an id and text and that passes itself to onClick;
 * MoveDirection names the roll directions.
 */
using System;

namespace Mana.GameComponent.Common.UI
{
    public interface IRollItemListCell
    {
        event Action<IRollItemListCell> onClick;

        uint Id { get; }

        string Text { get; }

        void Initialize(uint id, string text);
    }

    public enum MoveDirection
    {
        Undef,  // 無し
        Back,   // 戻る
        Left,   // 次へ回転
        Right,  // 前へ回転

    }
}
