/*
 * Checks that the built program's update check reports an update only when the server's latest
 * version is newer than its own. The test reads the program's file and product versions, then
 * calls Check once per case. Each call starts a fresh UpdateServer on a free loopback port and
 * sends one CheckUpdate request through a WCF channel.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.ServiceModel;
using CalnoLor.WebServiceReference;
using UpdateService;
using Xunit;

namespace VelteNor.Tests
{
    public sealed class UpdateCheckTests
    {
        /// <summary>
        /// Asks a stand-in started with the given latest version as ServicesSoapClient does for
        /// MainWindowPresenter.CheckForUpdates: BeginCheckUpdate, then EndCheckUpdate, on the
        /// ServicesSoap contract.
        /// </summary>
        private static UpdateResult Check(Version latestVersion, string currentVersion)
        {
            // Port 0 lets the OS choose a free port, which is read and released so the server can
            // bind it.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var address = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
            probe.Stop();
            using (var server = new UpdateServer(address, latestVersion, "What the new version brings"))
            {
                server.Start();
                var factory = new ChannelFactory<ServicesSoap>(new BasicHttpBinding(), new EndpointAddress(address));
                try
                {
                    var channel = factory.CreateChannel();
                    var request = new CheckUpdateRequest(new CheckUpdateRequestBody(Guid.NewGuid(), currentVersion));
                    // Null callback and state; EndCheckUpdate blocks until the reply arrives.
                    return channel.EndCheckUpdate(channel.BeginCheckUpdate(request, null, null)).Body.CheckUpdateResult;
                }
                finally
                {
                    // Abort tears the factory down at once instead of closing it gracefully.
                    factory.Abort();
                }
            }
        }

        [Fact]
        public void TheBuiltProgramLearnsOfANewerVersionOnly()
        {
            var exe = typeof(UpdateCheckTests).Assembly.GetCustomAttributes<AssemblyMetadataAttribute>().Single(x => x.Key == "CalnoLorExe").Value;
            // The metadata path may use backslashes, so they become the platform separator.
            var info = FileVersionInfo.GetVersionInfo(Path.GetFullPath(exe.Replace('\\', Path.DirectorySeparatorChar)));
            var fileVersion = Version.Parse(info.FileVersion);

            var newer = Check(new Version(fileVersion.Major + 1, 0, 0, 0), info.ProductVersion);
            Assert.True(newer.UpdateAvailable);
            Assert.Equal("What the new version brings", newer.NewVersionInfo);

            // The same version, as the file version gives it with all four parts.
            var same = Check(fileVersion, info.ProductVersion);
            // With no update, no version info is sent.
            Assert.False(same.UpdateAvailable);
            Assert.Null(same.NewVersionInfo);
        }
    }
}
