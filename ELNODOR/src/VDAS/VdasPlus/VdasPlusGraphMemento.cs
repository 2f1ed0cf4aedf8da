/*
 * Holds a graph's saved settings (sampling trigger and timebase, samples per screen, pre-trigger,
 * x units, trace display mode, fill and grid colours, and a list of trace mementos) as
 * XML-serializable properties, and applies them to a VdasPlusGraph in ConstructReferencedOb.
 * Restoring sets graph-level display and sampling values first, reconfigures the graph, sets the
 * timebase again, and then has each trace memento rebuild its own trace on the same graph in list
 * order. Colours are saved as ARGB integers through companion properties because the Color
 * properties are excluded from XML.
 */
using System;
using System.Xml.Serialization;
using System.Drawing;
using System.ComponentModel;

using ELNODOR.VDAS.Serialization;
using ELNODOR.VDAS.VdasPlus;

namespace ELNODOR.VDAS.VdasPlus
{
    [Serializable()]
    public class VdasPlusGraphMemento : Memento
    {
        public VdasPlusGraphMemento() { }

        SamplingParams.SampleEvent sampleEvent = SamplingParams.SampleEvent.Auto;

        /// <summary>
        /// Each DefaultValue here matches its field initializer. XmlSerializer can then leave out
        /// an unchanged value, and the initializer brings it back on load.
        /// </summary>
        [DefaultValue(SamplingParams.SampleEvent.Auto)]
        public SamplingParams.SampleEvent SampleEvent
        {
            get { return sampleEvent; }
            set { sampleEvent = value; }
        }

        SamplingParams.Timebase sampleTimebase = SamplingParams.Timebase._10mS;

        [DefaultValue(SamplingParams.Timebase._10mS)]
        public SamplingParams.Timebase SampleTimebase
        {
            get { return sampleTimebase; }
            set { sampleTimebase = value; }
        }

        int samplesPerScreen = 1250;

        [DefaultValue(1250)]
        public int SamplesPerScreen
        {
            get { return samplesPerScreen; }
            set { samplesPerScreen = value; }
        }

        int preTrigger = 125;

        [DefaultValue(125)]
        public int PreTrigger
        {
            get { return preTrigger; }
            set { preTrigger = value; }
        }

        /// <summary>
        /// Has no DefaultValue, so it is written even when empty.
        /// </summary>
        string xUnits = "";

        public string XUnits
        {
            get { return xUnits; }
            set { xUnits = value; }
        }

        Render.DisplayMode traceDisplayMode = Render.DisplayMode.Line;

        [DefaultValue(Render.DisplayMode.Line)]
        public Render.DisplayMode TraceDisplayMode
        {
            get { return traceDisplayMode; }
            set { traceDisplayMode = value; }
        }

        /// <summary>
        /// Excluded from XML; FillColourAsArgb carries this value instead.
        /// </summary>
        Color fillColour;			// The graph's colour scheme.

        [XmlIgnore()]
        public Color FillColour
        {
            get { return fillColour; }
            set { fillColour = value; }
        }

        // ARGB-based serialization handlers must be public properties as
        // the framework gets confused and loses it's marbles otherwise.

        [XmlElement("FillColour")]
        public int FillColourAsArgb
        {
            // Packs the colour into one signed ARGB int, so opaque red (A=255, R=255, G=0, B=0) is
            // stored as -65536; the setter rebuilds a Color from that int.
            get { return fillColour.ToArgb(); }
            set { fillColour = Color.FromArgb(value); }
        }

        Color gridColour;			// The graph's colour scheme.

        [XmlIgnore()]
        public Color GridColour
        {
            get { return gridColour; }
            set { gridColour = value; }
        }

        [XmlElement("GridColour")]
        public int GridColourAsArgb
        {
            get { return gridColour.ToArgb(); }
            set { gridColour = Color.FromArgb(value); }
        }

        /// <summary>
        /// Traces are restored in list order. Post-process and reference mementos look for their
        /// parent among trace controls already on the graph, so a parent must come before the
        /// traces derived from it.
        /// </summary>
        public System.Collections.Generic.List<VdasPlusTraceMemento> Traces
        {
            get { return traces; }
            set { traces = value; }
        }

        System.Collections.Generic.List<VdasPlusTraceMemento> traces = new System.Collections.Generic.List<VdasPlusTraceMemento>();
	
        /// <summary>
        /// Applies the saved settings to the graph passed in and returns that same graph. A null
        /// argument throws ArgumentNullException, and an object that is not a VdasPlusGraph makes
        /// the cast throw.
        /// </summary>
        public override object ConstructReferencedOb(object graphObj)
        {
            if (graphObj == null)
                throw (new ArgumentNullException("graphObj"));

            VdasPlusGraph vdasPlusGraph = (VdasPlusGraph)graphObj;
            if (vdasPlusGraph != null)
            {
                vdasPlusGraph.SuspendLayout();

                vdasPlusGraph.VDASPlusData.Renderer.TraceDisplyMode = TraceDisplayMode;
                vdasPlusGraph.GraphFillColor = FillColour;
                vdasPlusGraph.GraphGridColor = GridColour;

                // First configure the sampling, etc.
                vdasPlusGraph.VDASPlusData.Parameters.Sampling.SampleTrigger = SampleEvent;
                vdasPlusGraph.VDASPlusData.Parameters.Display.AssignDisplayParams(SamplesPerScreen, PreTrigger, XUnits);

                // Runs after the trigger and display parameters are assigned so that it picks them
                // up, and before any trace is restored.
                vdasPlusGraph.Reconfigure(false, false);

                // Now configure the traces and ensure the sampling timebase is maintained.
                vdasPlusGraph.VDASPlusData.Parameters.Sampling.SampleTimebase = SampleTimebase;
                vdasPlusGraph.DisplayTimebase();

                // Now restore all the traces in the list.
                foreach (var traceMemento in traces)
                {
                    // Each memento adds or rebuilds its trace on this graph; the TraceParams it
                    // returns is not used here.
                    traceMemento.ConstructReferencedOb(vdasPlusGraph);
                }

                vdasPlusGraph.ResumeLayout();
            }
            return vdasPlusGraph;
        }
    }
}
