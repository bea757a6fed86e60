/*
 * Tests how commands pass through Transmitter.instance. A page load reaches only page listeners
 * and is then handed on as a reversible command. Reversing a navigation sends a back request to
 * the previous scene with the same parameters. Each test removes its listeners in finally, because
 * the transmitter instance is shared across tests.
 */
using System.Collections.Generic;
using CYDAVIK.Core.Synapse.V1;
using UnityEngine;
using Xunit;

namespace CYDAVIK.Tests.Synapse
{
    /// <summary>
    /// Only the constructor resets the engine; cleanup of listeners is done inside each test.
    /// </summary>
    public class NavigationMessagingTests
    {
        public NavigationMessagingTests()
        {
            EngineLoop.Reset();
        }

        [Fact]
        public void PageLoadReachesPageListenersOnlyAndIsThenHandedToTheActionStack()
        {
            var order = new List<string>();
            var stacked = new List<ISynapseReversalCommand>();
            System.Action<LoadPageSC> onPage = c => order.Add("page");
            System.Action<NavigationEventRequestedSC> onNavigation = c => order.Add("navigation");
            // Records the order of the stack step and the exact command handed over, so the test
            // can check identity.
            System.Action<HandleReversableCommandSC> onReversable = c => { order.Add("stack"); stacked.Add(c.reversableCommand); };
            Transmitter.instance.AddListener(onPage);
            Transmitter.instance.AddListener(onNavigation);
            Transmitter.instance.AddListener(onReversable);
            try
            {
                var command = new LoadPageSC("FAQContent");
                // Sent as the base type SynapseCommand, yet the typed listeners still receive it.
                Transmitter.instance.Send<SynapseCommand>(command);

                // The navigation listener never fires, and the page step comes before the stack
                // step.
                Assert.Equal(new[] { "page", "stack" }, order);
                Assert.Same(command, Assert.Single(stacked));
            }
            finally
            {
                Transmitter.instance.RemoveListener(onPage);
                Transmitter.instance.RemoveListener(onNavigation);
                Transmitter.instance.RemoveListener(onReversable);
            }
        }

        [Fact]
        public void ReversingANavigationRequestsTheLastSceneAsABackAction()
        {
            var requests = new List<NavigationEventRequestedSC>();
            System.Action<NavigationEventRequestedSC> onNavigation = requests.Add;
            Transmitter.instance.AddListener(onNavigation);
            try
            {
                var parameters = new Dictionary<string, string> { { "zone", "2" } };
                // The previous scene and its parameters are what reversal is expected to send
                // back.
                var command = new NavigationEventRequestedSC("Zoo") { m_lastScene = "StudentHomepageMain", m_lastParameters = parameters };
                command.ReverseThisCommand();

                var back = Assert.Single(requests);
                Assert.Equal("StudentHomepageMain", back.m_scene);
                // The same dictionary instance is passed on, not a copy.
                Assert.Same(parameters, back.m_parameters);
                // The reversed request is marked as a back action.
                Assert.True(back.m_isBackAction);
            }
            finally
            {
                Transmitter.instance.RemoveListener(onNavigation);
            }
        }
    }
}
