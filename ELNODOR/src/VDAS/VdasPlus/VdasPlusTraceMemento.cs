/*
 * Records one trace of a VdasPlusGraph (its kind, identity, parent link, display settings, channel
 * input and filter settings) and recreates it on a graph in ConstructReferencedOb. Channel traces
 * reuse the graph's existing ChannelA or ChannelB parameters. Post-process and reference traces
 * find their parent trace control on the graph's FlowLayoutPanel by ParentUniqueID. They are added
 * through AddTrace, or, when marked removed, built directly and appended to the parameter lists
 * without a control. Afterwards the shared saved properties are copied onto whichever TraceParams
 * resulted, overriding values set when it was created.
 */
using System;
using System.Xml.Serialization;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using ELNODOR.VDAS.Serialization;

namespace ELNODOR.VDAS.VdasPlus
{
    [Serializable()]
    public class VdasPlusTraceMemento : Memento
    {
        public VdasPlusTraceMemento() { }

        /// <summary>
        /// Chooses the branch of ConstructReferencedOb. A value other than Channel, PostProcess or
        /// Reference restores nothing and returns null.
        /// </summary>
        public TraceType TraceType;

        public string Name;
        public double ValuePerVerticalDiv;
        double yOffset;
        [DefaultValue(0D)]
        public double YOffset
        {
            get { return yOffset; }
            set { yOffset = value; }
        }

        /// <summary>
        /// Used only by post-process and reference traces. It is matched against the UniqueID of
        /// the TraceParams held by each trace control on the panel.
        /// </summary>
        string parentUniqueID = "";
        [DefaultValue("")]
        public string ParentUniqueID
        {
            get { return parentUniqueID; }
            set { parentUniqueID = value; }
        }

        bool enabled = true;
        [DefaultValue(true)]
        public bool Enabled
        {
            get { return enabled; }
            set { enabled = value; }
        }

        /// <summary>
        /// Copied into StorageColCount at the end of restoring.
        /// </summary>
        public int ColumnCount;
        /// <summary>
        /// Passed to AddTrace and also written onto the resulting TraceParams, so channel traces
        /// take the saved ID too.
        /// </summary>
        public string UniqueID;

        /// <summary>
        /// When true, the trace is rebuilt in the parameter lists with no control on the panel, and
        /// the vertical-division unit refresh is skipped.
        /// </summary>
        bool removed = false;
        [DefaultValue(false)]
        public bool Removed
        {
            get { return removed; }
            set { removed = value; }
        }

        /// <summary>
        /// Only CHANNEL_A and CHANNEL_B select a parameter set. Any other value leaves a channel
        /// trace null, so nothing is applied and null is returned.
        /// </summary>
        Channel.VdasPlusInput channelInput;
        [DefaultValue(default(Channel.VdasPlusInput))]
        public Channel.VdasPlusInput ChannelInput
        {
            get { return channelInput; }
            set { channelInput = value; }
        }

        Color colour;			// The graph's colour scheme.

        [XmlIgnore()]
        public Color Colour
        {
            get { return colour; }
            set { colour = value; }
        }

        // ARGB-based serialization handlers must be public properties as
        // the framework gets confused and loses it's marbles otherwise.

        [XmlElement("Colour")]
        public int ColourAsArgb
        {
            get { return colour.ToArgb(); }
            set { colour = Color.FromArgb(value); }
        }

        int filterPolynomial = 2;
        [DefaultValue(2)]
        public int FilterPolynomial
        {
            get { return filterPolynomial; }
            set { filterPolynomial = value; }
        }

        /// <summary>
        /// Only 1 and 2 select derivative traces. The default -1, like any other value, restores a
        /// smoothing trace.
        /// </summary>
        int filterDerivative = -1;
        [DefaultValue(-1)]
        public int FilterDerivative
        {
            get { return filterDerivative; }
            set { filterDerivative = value; }
        }

        int filterSize = 0;
        [DefaultValue(0)]
        public int FilterSize
        {
            get { return filterSize; }
            set { filterSize = value; }
        }

        /// <summary>
        /// graphObj must be a non-null VdasPlusGraph whose parent traces are already on its
        /// FlowLayoutPanel. Returns the restored TraceParams, or null when no branch yields one.
        /// </summary>
        public override object ConstructReferencedOb(object graphObj)
        {
            VdasPlusGraph vdasPlusGraph = (VdasPlusGraph)graphObj;
            VdasPlusData vdasPlusdata = vdasPlusGraph.VDASPlusData;

            // Stays null when no branch assigns it, which skips the property copy below.
            TraceParams traceParams = null;

            // need to recreate the contained object.
            if (TraceType == TraceType.Channel)
            {
                TraceParams parentTrace = null;
                if (ChannelInput == Channel.VdasPlusInput.CHANNEL_A)
                {
                    parentTrace = vdasPlusdata.Parameters.ChannelA;
                }
                else if (ChannelInput == Channel.VdasPlusInput.CHANNEL_B)
                {
                    parentTrace = vdasPlusdata.Parameters.ChannelB;
                }
                // A channel trace reuses the graph's own parameter object; no new trace or control
                // is created.
                traceParams = parentTrace;
            }
            else if (TraceType == TraceType.PostProcess)
            {
                // First sort out the filter type. The filter size for post processors is applied
                // after the trace has been added.
                // The enabled and removed states are then reassigned at the end of this function.


                // Find the referenced parent trace
                VdasPlusTraceCtrl parentVdasPlusTraceCtrl = null;
                // The search takes the first control whose TraceParams.UniqueID equals
                // ParentUniqueID. If none matches, both parent variables stay null and are passed
                // on as null.
                TraceParams parentTraceParams = null;
                foreach (Control ctrl in vdasPlusGraph.FlowLayoutPanel.Controls)
                {
                    VdasPlusTraceCtrl traceCtrl = ctrl as VdasPlusTraceCtrl;
                    if (traceCtrl != null && traceCtrl.TraceParams.UniqueID == ParentUniqueID)
                    {
                        parentVdasPlusTraceCtrl = traceCtrl;
                        parentTraceParams = traceCtrl.TraceParams;
                        break;
                    }
                }

                // Use the filter values saved in the memento.
                VdasPlusTraceCtrl.NewTraceType newTraceType = VdasPlusTraceCtrl.NewTraceType.Smooth;
                PostProcessParams.ProcessMethod method = PostProcessParams.ProcessMethod.Filtering;
                // For example, FilterDerivative 2 gives Derivative_2nd with the Derivative method,
                // while the default -1 falls to Smooth with Filtering.
                switch (FilterDerivative)
                {
                    case 1:
                        newTraceType = VdasPlusTraceCtrl.NewTraceType.Derivative_1st;
                        method = PostProcessParams.ProcessMethod.Derivative;
                        break;
                    case 2:
                        newTraceType = VdasPlusTraceCtrl.NewTraceType.Derivative_2nd;
                        method = PostProcessParams.ProcessMethod.Derivative;
                        break;
                    default:
                        newTraceType = VdasPlusTraceCtrl.NewTraceType.Smooth;
                        method = PostProcessParams.ProcessMethod.Filtering;
                        break;
                }

                // A removed post-processor is built directly and appended to PostProcessors
                // without going through AddTrace, so it gets no control. The "as Channel" cast
                // passes null when the parent was not found or is not a Channel.
                if (Removed == true)
                {
                    // Cannot remove a post-processor once it's added, so have to manually construct it
                    PostProcessParams newPostProcessing = new PostProcessParams
                        (parentTraceParams as Channel, colour, method, filterSize, filterPolynomial, filterDerivative, 0);

                    // Removed is set here and again in the shared copy below.
                    newPostProcessing.Removed = true;
                    vdasPlusGraph.VDASPlusData.Parameters.PostProcessors.Add(newPostProcessing);
                    traceParams = newPostProcessing;
                }
                else
                {
                    // The saved polynomial and filter size are applied only after AddTrace, which
                    // creates the trace with its own defaults; AdjustFilterSize rebuilds the filter.
                    traceParams = vdasPlusGraph.AddTrace(parentVdasPlusTraceCtrl, parentTraceParams, newTraceType, UniqueID);
                    (traceParams as PostProcessParams).FilterPolynomial = filterPolynomial;
                    (traceParams as PostProcessParams).AdjustFilterSize(filterSize, 0, 0, true);
                }
            }
            else if (TraceType == TraceType.Reference)
            {
                // Find the referenced reference trace
                VdasPlusTraceCtrl parentVdasPlusTraceCtrl = null;
                // Same parent lookup as the post-process branch, with the same null outcome when
                // nothing matches.
                TraceParams parentTraceParams = null;
                foreach (Control ctrl in vdasPlusGraph.FlowLayoutPanel.Controls)
                {
                    VdasPlusTraceCtrl traceCtrl = ctrl as VdasPlusTraceCtrl;
                    if (traceCtrl != null && traceCtrl.TraceParams.UniqueID == ParentUniqueID)
                    {
                        parentVdasPlusTraceCtrl = traceCtrl;
                        parentTraceParams = traceCtrl.TraceParams;
                        break;
                    }
                }

                // A removed reference trace is likewise built directly and appended to
                // ReferenceTraces without a control.
                if (Removed == true)
                {
                    ReferenceTraceParams newReferenceTrace = new ReferenceTraceParams(parentTraceParams, null, 0);

                    newReferenceTrace.Removed = true;
                    vdasPlusGraph.VDASPlusData.Parameters.ReferenceTraces.Add(newReferenceTrace);
                    traceParams = newReferenceTrace;
                }
                else
                {
                    // Creates the reference trace and its control under the parent; the saved
                    // UniqueID is passed in so the new trace carries it from the start.
                    traceParams = vdasPlusGraph.AddTrace(parentVdasPlusTraceCtrl, parentTraceParams, 
                        VdasPlusTraceCtrl.NewTraceType.Reference, UniqueID);
                }
            }

            // Set the memento's traceparams into the contained object.
            if (traceParams != null)
            {
                // These assignments run after creation so the saved identity, colour, name, states
                // and scale replace whatever AddTrace or the constructors set.
                traceParams.UniqueID = this.UniqueID;
                traceParams.Color = this.Colour;
                traceParams.Name = this.Name;
                traceParams.Enabled = this.Enabled;
                traceParams.Removed = this.Removed;
                traceParams.ValuePerVerticalDiv = ValuePerVerticalDiv;

                // Only non-removed traces have a control. The loop finds the control holding this
                // same TraceParams and refreshes its vertical-division units, which must come
                // after ValuePerVerticalDiv is set above.
                if (Removed == false)
                {
                    foreach (Control ctrl in vdasPlusGraph.FlowLayoutPanel.Controls)
                    {
                        VdasPlusTraceCtrl traceCtrl = ctrl as VdasPlusTraceCtrl;
                        if (traceCtrl != null && traceCtrl.TraceParams == traceParams)
                        {
                            traceCtrl.UpdateVerticalDivUnits();
                            break;
                        }
                    }
                }

                // Applied to every restored trace, removed or not, after the control refresh.
                traceParams.YOffset = YOffset;
                traceParams.StorageColCount = ColumnCount;
            }
            // May be null for an unrecognised trace type or an unmatched channel input.
            return traceParams;
        }
    }
}
