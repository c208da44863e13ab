using System;
using System.ServiceModel;
using System.Linq;
using BelveNo.StreamingServer.ServiceContracts;
using Xunit;

namespace BelveNo.Core.Tests
{
    [Collection("core host")]
    public class StreamingServiceTests : IDisposable
    {
        private readonly IStreamingService _streaming;

        public StreamingServiceTests(CoreHostFixture host)
        {
            _streaming = host.Client<IStreamingService>("StreamingService");
        }

        public void Dispose()
        {
            ((ICommunicationObject)_streaming).Abort();
        }

        [Fact]
        public void AddedStreamIsListedUntilRemoved()
        {
            _streaming.RegisterApplication("Tests");
            _streaming.Start();
            string url = _streaming.AddStream("/tmp/live1.ts", "live1");

            Assert.True(_streaming.IsReadyForStreaming());
            Assert.EndsWith("/live1", url);
            Assert.Contains(_streaming.GetActiveStreams(), s => s.RtspUrl == url && s.FilePath == "/tmp/live1.ts");

            _streaming.RemoveStream("live1");
            Assert.DoesNotContain(_streaming.GetActiveStreams(), s => s.RtspUrl == url);
        }
    }
}
