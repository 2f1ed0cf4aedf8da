/*
 * Serializable settings for a two-channel sampling run: start, sampling clock, end and display
 * trigger, with field initializers as the defaults of a new instance.
 */
using System;

namespace ELNODOR.UI
{
  [Serializable]
  public class VdasPlusOptions
  { 
    public VdasPlusStartCondition StartCondition;
    public SignalEdge StartEdge;
    public SignalEdge StartDigitalEdge;
    public VdasPlusSamplingTrigger SamplingTriggerSource;
    public SignalEdge SamplingDigitalEdge;
    public VdasPlusEndCondition EndCondition;
    public VdasPlusDisplayTrigger DisplayTrigger;
    public SignalEdge DisplayTriggerEdge;
    public bool VdasPlusDisplayXYPlot;

    public bool SampleChannelA = true;
    public bool SampleChannelB = true;
    /// <summary>
    /// Millivolts, so the default 5000 is 5 V.
    /// </summary>
    public int StartThreshold_mV = 5000;
    /// <summary>
    /// Period in microseconds: the default 50 us means 20,000 samples per second.
    /// </summary>
    public int SamplingTimerInterval_us = 50;
    public int PreSamples = 100;
    public int EndSamples = 100000;
    public int EndSeconds = 60;
    public int DisplayTriggerThreshold_mV = 5000;
    public DivTimebase DivTimebase = DivTimebase.ms5;
    public double DivSteps = 36.0;
  }
}
