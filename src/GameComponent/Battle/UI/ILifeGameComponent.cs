/*
 * Contract for battle UI elements that show a life value, either a unit or a guardian, with life,
 * power and damage animations and cached Unity handles.
 */
using UnityEngine;

namespace Mana.GameComponent.Battle.UI
{
    public interface ILifeGameComponent
    {
        /// <summary>
        /// Takes a signed delta, unlike the uint inputs of the animation methods.
        /// </summary>
        void UpdateLifeTextByDelta(int delta);

        void PlayDamageSwingAnimation(uint damage);

        void PlayPowerChangeAnimation(uint updatedPower);

        void PlayLifeChangeAnimation(uint updatedLife);

        uint GetCurrentLife();

        LifeGameComponentType LifeGameComponentType { get; }

        Transform CachedTransform { get; }

        GameObject CachedGameObject { get; }
    }

    public enum LifeGameComponentType
    {
        Unit,
        Guardian,
    }
}
