/*
 * Immutable record pairing an effect marker's Transform with the kind of thing it marks and,
 * optionally, the column edge it sits on.
 */
using Mana.Library;
using System;
using UnityEngine;

namespace Mana.GameComponent.Battle.UI
{
    public class EffectPositionMarker
    {
        public enum Type : byte
        {
            Unit,
            Guardian,
            Other,
        }

        public enum ColumnEdgeType : byte
        {
            None,
            Left,
            Right
        }

        public readonly Transform markerTransform;
        public readonly Type type;
        public readonly ColumnEdgeType columnEdgeType;

        /// <summary>
        /// columnEdgeType defaults to None when a caller passes only the transform and type.
        /// </summary>
        public EffectPositionMarker(Transform markerTransform, Type type, ColumnEdgeType columnEdgeType = ColumnEdgeType.None)
        {
            this.markerTransform = markerTransform;
            this.type = type;
            this.columnEdgeType = columnEdgeType;
        }
    }
}
