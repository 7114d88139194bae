/*
 * Voice playback situations; Nothing is the only member, meaning no playback has happened yet.
 */
namespace Mana.GameComponent.Common.Sound
{
    internal enum PlayVoiceSituations
    {
        Nothing,                //一度も再生されていないことを示す
    }
}
