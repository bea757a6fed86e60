/*
 * Checks that BundleLoadTool reports failure for a bundle that cannot be downloaded. A loopback
 * port is taken and released so that nothing listens on it, the manifest names one package, and
 * LoadBundle gets success, partial and fail callbacks.
 */
using System.Net;
using System.Net.Sockets;
using CYDAVIK.Core.Bundles.V1B;
using CYDAVIK.Core.V1.Bundles;
using UnityEngine;
using Xunit;

namespace CYDAVIK.Tests.Core
{
    public class BundleLoadToolTests
    {
        public BundleLoadToolTests() { EngineLoop.Reset(); }

        [Fact]
        public void BundleThatCannotBeDownloadedReportsFailAndKeepsNoPackage()
        {
            int port;
            // Binding to port 0 lets the OS pick a free port, and stopping the listener leaves
            // that port closed, so the request is refused.
            using (var probe = new TcpListener(IPAddress.Loopback, 0)) { probe.Start(); port = ((IPEndPoint)probe.LocalEndpoint).Port; probe.Stop(); }
            var bundleInfo = new BundledSystemContainer();
            bundleInfo.Initialize(new BundledSystemManifest(), new BundledSystemMetadata());
            bundleInfo.m_manifest.m_packages.Add(new BundlePackageMetadata { m_packageName = "TicketMachine" });
            string result = null;

            BundleLoadTool.instance.LoadBundle(bundleInfo, "http://127.0.0.1:" + port + "/tm.unity3d",
                () => result = "success", () => result = "partial", () => result = "fail");

            // Allows up to 600 engine steps for a callback. The URL is still written into the
            // package's m_url, but no TicketMachine package is kept.
            Assert.True(EngineLoop.RunUntil(() => result != null, 600));
            Assert.Equal("fail", result);
            Assert.Equal("http://127.0.0.1:" + port + "/tm.unity3d", bundleInfo.m_manifest.m_packages[0].m_url);
            Assert.Null(BundleLoadTool.instance.GetBundlePackage<BundlePackage>("TicketMachine"));
        }
    }
}
