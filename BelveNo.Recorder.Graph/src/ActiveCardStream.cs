using System;
using BelveNo.Recorder.DataContracts;
using BelveNo.Recorder.Entities;
using BelveNo.Recorder.Graph.TransportStream;

namespace BelveNo.Recorder.Graph
{
    /// <summary>
    /// A running stream of a card: its contract data, the service it carries and the processor
    /// that writes it. Dispose disposes the processor.
    /// </summary>
    public class ActiveCardStream : IDisposable
    {
        public ActiveCardStream(CardStream cardStream, ITuning tuning, Satellite satellite, TsProgram tsProgram, TsProcessor processor)
        {
            CardStream = cardStream;
            Processor = processor;
            LastKeepAliveTime = DateTime.UtcNow;
            SetService(tuning, satellite, tsProgram);
        }

        public CardStream CardStream { get; private set; }
        public ITuning Tuning { get; private set; }
        public Satellite Satellite { get; private set; }
        public TsProgram TsProgram { get; private set; }
        public TsProcessor Processor { get; set; }
        public bool SkipDecoding { get; set; }
        public DateTime LastKeepAliveTime { get; set; }

        public void SetService(ITuning tuning, Satellite satellite, TsProgram tsProgram)
        {
            Tuning = tuning;
            Satellite = satellite;
            TsProgram = tsProgram;
        }

        public void Dispose()
        {
            if (Processor != null)
            {
                Processor.Dispose();
                Processor = null;
            }
        }
    }
}
