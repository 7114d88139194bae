/*
 * Shows three spell ball effects on a given transform: the converge ("in") effect, the launch
 * ("out") effect and the guardian-power launch effect. Each has a normal and an awakened variant,
 * chosen by the isAwake flag. Each effect kind keeps two bool-keyed dictionaries, one for the
 * spawned Xffect component and one for its cached transform, so at most one instance exists per
 * kind and variant. The Show methods spawn that instance on first use, then move it under the
 * requested target and activate it, reusing it on later calls.
 */
using UnityEngine;

using System.Collections.Generic;

using Mana.GameComponent.Common.UI;
using Mana.GameComponent.Battle.UI;

namespace Mana.GameComponent.Battle.Helper
{
    public class SpellBallHelper : GameBehaviour
    {
        [SerializeField] GameObject _spellBallInPrefab = null;
        [SerializeField] GameObject _spellBallOutPrefab = null;
        [SerializeField] GameObject _spellBallOutForGuardianPrefab = null;

        [SerializeField] GameObject _awakenSpellBallInPrefab = null;
        [SerializeField] GameObject _awakenSpellBallOutPrefab = null;
        [SerializeField] GameObject _awakenSpellBallOutForGuardianPrefab = null;

        /// <summary>
        /// Keyed by isAwake, so each dictionary holds at most two entries: false for the normal
        /// effect and true for the awakened one.
        /// </summary>
        Dictionary<bool, Xft.XffectComponent> _spellBallInXffectDictionary = new Dictionary<bool, Xft.XffectComponent>();
        Dictionary<bool, Xft.XffectComponent> _spellBallOutXffectDictionary = new Dictionary<bool, Xft.XffectComponent>();
        Dictionary<bool, Xft.XffectComponent> _spellBallOutForGuardianXffectDictionary = new Dictionary<bool, Xft.XffectComponent>();

        Dictionary<bool, Transform> _spellBallInTransformDictionary = new Dictionary<bool, Transform>();
        Dictionary<bool, Transform> _spellBallOutTransformDictionary = new Dictionary<bool, Transform>();
        Dictionary<bool, Transform> _spellBallOutForGuardianTransformDictionary = new Dictionary<bool, Transform>();

        /// <summary>
        /// Returns the awakened prefab when isAwake is true and the normal one otherwise; the two
        /// Out selectors below follow the same rule.
        /// </summary>
        GameObject _SpellBallInPrefab(bool isAwake)
        {
            if (isAwake)
            {
                return _awakenSpellBallInPrefab;
            }
            return _spellBallInPrefab;
        }

        GameObject _SpellBallOutPrefab(bool isAwake)
        {
            if (isAwake)
            {
                return _awakenSpellBallOutPrefab;
            }
            return _spellBallOutPrefab;
        }

        GameObject _SpellBallOutForGuardianPrefab(bool isAwake)
        {
            if (isAwake)
            {
                return _awakenSpellBallOutForGuardianPrefab;
            }
            return _spellBallOutForGuardianPrefab;
        }

        /// <summary>
        /// スペルボールの収束エフェクトを指定したオブジェクトに表示します
        /// </summary>
        public void ShowSpellBallInEffect(Transform targetTransform, bool isAwake = false)
        {
            // Spawns when the variant was never created, or when the stored component compares
            // equal to null. Under Unity's equality that also covers a destroyed object. Otherwise
            // the existing instance is reused.
            if (!_spellBallInXffectDictionary.ContainsKey(isAwake) || _spellBallInXffectDictionary[isAwake] == null)
            {
                _spellBallInXffectDictionary[isAwake] = CommonUITools.SpawnPrefab<Xft.XffectComponent>(_SpellBallInPrefab(isAwake), targetTransform, true);
                _spellBallInTransformDictionary[isAwake] = _spellBallInXffectDictionary[isAwake].transform;
            }
            // Reparenting and zeroing the local position happen on every call, so a reused effect
            // jumps from its previous target to this one. Showing the same variant on two targets
            // in a row leaves it only on the second.
            _spellBallInTransformDictionary[isAwake].parent = targetTransform;
            _spellBallInTransformDictionary[isAwake].localPosition = Vector3.zero;
            _spellBallInXffectDictionary[isAwake].Active();
        }

        /// <summary>
        /// スペルボールの発射エフェクトを指定したオブジェクトに表示します
        /// </summary>
        public void ShowSpellBallOutEffect(Transform targetTransform, bool isAwake = false)
        {
            // Same spawn-or-reuse rule as ShowSpellBallInEffect, using the launch prefab for the
            // variant.
            if (!_spellBallOutXffectDictionary.ContainsKey(isAwake) || _spellBallOutXffectDictionary[isAwake] == null)
            {
                _spellBallOutXffectDictionary[isAwake] = CommonUITools.SpawnPrefab<Xft.XffectComponent>(_SpellBallOutPrefab(isAwake), targetTransform, true);
                _spellBallOutTransformDictionary[isAwake] = _spellBallOutXffectDictionary[isAwake].transform;
            }
            _spellBallOutTransformDictionary[isAwake].parent = targetTransform;
            _spellBallOutTransformDictionary[isAwake].localPosition = Vector3.zero;
            _spellBallOutXffectDictionary[isAwake].Active();
        }

        /// <summary>
        /// スペルボールの発射エフェクト(ガーディアンカードのパワーボール)を指定したオブジェクトに表示します
        /// </summary>
        public void ShowSpellBallOutEffectForGuardianPower(Transform targetTransform, bool isAwake = false)
        {
            // Uses its own dictionaries, so the guardian-power launch never shares an instance
            // with the normal launch effect.
            if (!_spellBallOutForGuardianXffectDictionary.ContainsKey(isAwake) || _spellBallOutForGuardianXffectDictionary[isAwake] == null)
            {
                _spellBallOutForGuardianXffectDictionary[isAwake] = CommonUITools.SpawnPrefab<Xft.XffectComponent>(_SpellBallOutForGuardianPrefab(isAwake), targetTransform, true);
                _spellBallOutForGuardianTransformDictionary[isAwake] = _spellBallOutForGuardianXffectDictionary[isAwake].transform;
            }
            _spellBallOutForGuardianTransformDictionary[isAwake].parent = targetTransform;
            _spellBallOutForGuardianTransformDictionary[isAwake].localPosition = Vector3.zero;
            _spellBallOutForGuardianXffectDictionary[isAwake].Active();
        }
    }
}
