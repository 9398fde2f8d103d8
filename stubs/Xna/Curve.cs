// Stands in for the XNA Framework 3.1: Curve, a value over a position given by keys, with Hermite interpolation.
using System;
using System.Collections.Generic;

namespace Microsoft.Xna.Framework
{
    /// <summary>What a curve does beyond its first (PreLoop) or last (PostLoop) key.</summary>
    public enum CurveLoopType { Constant, Cycle, CycleOffset, Oscillate, Linear }

    public enum CurveTangent { Flat, Linear, Smooth }

    public enum CurveContinuity { Smooth, Step }

    /// <summary>
    /// A point of a curve. Tangents are in value units over the neighbouring segment (TangentIn over the
    /// segment before the key, TangentOut over the one after), as Hermite interpolation on 0..1 takes them.
    /// </summary>
    public class CurveKey
    {
        public float Position { get; }
        public float Value { get; set; }
        public float TangentIn { get; set; }
        public float TangentOut { get; set; }
        public CurveContinuity Continuity { get; set; }

        public CurveKey(float position, float value) : this(position, value, 0, 0) { }

        public CurveKey(float position, float value, float tangentIn, float tangentOut)
            : this(position, value, tangentIn, tangentOut, CurveContinuity.Smooth) { }

        public CurveKey(float position, float value, float tangentIn, float tangentOut, CurveContinuity continuity)
        {
            Position = position; Value = value; TangentIn = tangentIn; TangentOut = tangentOut; Continuity = continuity;
        }

        internal CurveKey Clone() => new CurveKey(Position, Value, TangentIn, TangentOut, Continuity);
    }

    /// <summary>The keys of a curve, kept sorted by position (a key joins after those at the same position).</summary>
    public class CurveKeyCollection
    {
        readonly List<CurveKey> keys = new List<CurveKey>();

        public int Count => keys.Count;

        public CurveKey this[int index] => keys[index];

        public void Add(CurveKey item)
        {
            if (item == null) throw new ArgumentNullException(nameof(item));
            int i = keys.Count;
            while (i > 0 && keys[i - 1].Position > item.Position) i--;
            keys.Insert(i, item);
        }
    }

    public class Curve
    {
        public CurveKeyCollection Keys { get; } = new CurveKeyCollection();
        public CurveLoopType PreLoop { get; set; }
        public CurveLoopType PostLoop { get; set; }

        public Curve Clone()
        {
            var copy = new Curve { PreLoop = PreLoop, PostLoop = PostLoop };
            for (int i = 0; i < Keys.Count; i++) copy.Keys.Add(Keys[i].Clone());
            return copy;
        }

        /// <summary>Sets TangentIn and TangentOut of every key. A first or last key takes the missing side from the other one.</summary>
        public void ComputeTangents(CurveTangent tangentType)
        {
            int n = Keys.Count;
            for (int i = 0; i < n; i++)
            {
                CurveKey key = Keys[i];
                if (tangentType == CurveTangent.Flat || n == 1)
                {
                    key.TangentIn = key.TangentOut = 0;
                    continue;
                }
                CurveKey prev = Keys[Math.Max(i - 1, 0)], next = Keys[Math.Min(i + 1, n - 1)];
                float inValue = key.Value - prev.Value, outValue = next.Value - key.Value;
                float inLength = key.Position - prev.Position, outLength = next.Position - key.Position;
                if (i == 0) { inValue = outValue; inLength = outLength; }
                if (i == n - 1) { outValue = inValue; outLength = inLength; }

                if (tangentType == CurveTangent.Linear)
                {
                    key.TangentIn = inValue;
                    key.TangentOut = outValue;
                }
                else // Smooth: the slope across both neighbours, scaled to each segment's length
                {
                    float span = inLength + outLength;
                    float slope = span > 0 ? (inValue + outValue) / span : 0;
                    key.TangentIn = slope * inLength;
                    key.TangentOut = slope * outLength;
                }
            }
        }

        public float Evaluate(float position)
        {
            int n = Keys.Count;
            if (n == 0) return 0;
            CurveKey first = Keys[0], last = Keys[n - 1];
            if (n == 1) return first.Value;

            if (position < first.Position)
                return Beyond(PreLoop, position, first, last, first.Value - first.TangentIn * (first.Position - position) / (Keys[1].Position - first.Position));
            if (position > last.Position)
                return Beyond(PostLoop, position, first, last, last.Value + last.TangentOut * (position - last.Position) / (last.Position - Keys[n - 2].Position));
            return Inside(position);
        }

        // The value outside the keys' range; linear is the Linear loop's extrapolation.
        float Beyond(CurveLoopType loop, float position, CurveKey first, CurveKey last, float linear)
        {
            float span = last.Position - first.Position;
            if (loop == CurveLoopType.Linear) return float.IsFinite(linear) ? linear : (position < first.Position ? first.Value : last.Value);
            if (loop == CurveLoopType.Constant || span <= 0) return position < first.Position ? first.Value : last.Value;

            float cycle = MathF.Floor((position - first.Position) / span);
            float local = Math.Clamp(position - first.Position - cycle * span, 0, span);
            switch (loop)
            {
                case CurveLoopType.Cycle:
                    return Inside(first.Position + local);
                case CurveLoopType.CycleOffset:
                    return Inside(first.Position + local) + cycle * (last.Value - first.Value);
                default: // Oscillate: every other cycle runs backwards
                    bool backwards = MathF.Abs(cycle % 2) == 1;
                    return Inside(first.Position + (backwards ? span - local : local));
            }
        }

        // The value at a position within the keys' range.
        float Inside(float position)
        {
            int i = 0;
            while (i < Keys.Count - 2 && position >= Keys[i + 1].Position) i++;
            CurveKey k0 = Keys[i], k1 = Keys[i + 1];
            if (position >= k1.Position) return k1.Value;
            if (k0.Continuity == CurveContinuity.Step) return k0.Value;

            float t = (position - k0.Position) / (k1.Position - k0.Position);
            float t2 = t * t, t3 = t2 * t;
            return (2 * t3 - 3 * t2 + 1) * k0.Value
                 + (t3 - 2 * t2 + t) * k0.TangentOut
                 + (-2 * t3 + 3 * t2) * k1.Value
                 + (t3 - t2) * k1.TangentIn;
        }
    }
}
