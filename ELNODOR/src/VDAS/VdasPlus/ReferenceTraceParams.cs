using System;

namespace ELNODOR.VDAS.VdasPlus
{
    /// <summary>
    /// A frozen copy of another trace, fixed to screen positions.
    /// </summary>
    public class ReferenceTraceParams : TraceParams
    {
        double[] values;
        int screenPos;

        /// <summary>Holds values (null: the parent's samples on screen now), the first at screen position screenPos.</summary>
        public ReferenceTraceParams(TraceParams parent, double[] values, int screenPos) : base(parent.Owner)
        {
            Parent = parent;
            Name = "Ref " + parent.Name;
            Color = parent.Color;
            Units = parent.Units;
            ValuePerVerticalDiv = parent.ValuePerVerticalDiv;
            YOffset = parent.YOffset;
            this.values = values ?? parent.ScreenValues();
            this.screenPos = screenPos;
        }

        public TraceParams Parent { get; }
        public override bool LinkedToCh1 { get { return Parent.LinkedToCh1; } }

        /// <summary>Takes a new copy of the parent's samples on screen.</summary>
        public void Reset()
        {
            values = Parent.ScreenValues();
            screenPos = 0;
        }

        internal override double[] GetValues(int first, int count)
        {
            double[] v = new double[count];
            int pos = first - Owner.Renderer.ScrollPoint - screenPos;
            for (int k = 0; k < count; k++)
                v[k] = pos + k >= 0 && pos + k < values.Length ? values[pos + k] : double.NaN;
            return v;
        }
    }
}
