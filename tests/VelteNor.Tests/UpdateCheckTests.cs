using System;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using CalnoLor.WebServiceReference;
using UpdateService;
using Xunit;

namespace VelteNor.Tests
{
    public sealed class UpdateCheckTests : IDisposable
    {
        private readonly string _address;
        private readonly UpdateServer _server;

        public UpdateCheckTests()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            _address = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
            probe.Stop();
            _server = new UpdateServer(_address, new Version(2, 1), "Version 2.1 is out");
            _server.Start();
        }

        public void Dispose()
        {
            _server.Dispose();
        }

        /// <summary>
        /// Asks as ServicesSoapClient does for MainWindowPresenter.CheckForUpdates: BeginCheckUpdate,
        /// then EndCheckUpdate, on the ServicesSoap contract.
        /// </summary>
        private UpdateResult Check(string currentVersion)
        {
            var factory = new ChannelFactory<ServicesSoap>(new BasicHttpBinding(), new EndpointAddress(_address));
            try
            {
                var channel = factory.CreateChannel();
                var request = new CheckUpdateRequest(new CheckUpdateRequestBody(Guid.NewGuid(), currentVersion));
                return channel.EndCheckUpdate(channel.BeginCheckUpdate(request, null, null)).Body.CheckUpdateResult;
            }
            finally
            {
                factory.Abort();
            }
        }

        [Fact]
        public void TheClientLearnsOfANewerVersionOnly()
        {
            var newer = Check("1.9.0.0");
            Assert.True(newer.UpdateAvailable);
            Assert.Equal("Version 2.1 is out", newer.NewVersionInfo);

            var same = Check("2.1");
            Assert.False(same.UpdateAvailable);
            Assert.Null(same.NewVersionInfo);
        }
    }
}
