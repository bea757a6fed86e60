/*
 * Tests how the Transmitter singleton dispatches commands to typed listeners. A command sent
 * through its base type still reaches listeners of its concrete type, and a listener that throws
 * or edits the listener set mid-send does not disturb the others. A container singleton binding
 * for ITransmitter resolves to the same static instance. Each test adds listeners to the shared
 * Transmitter.instance and removes them in finally, so no listener leaks into another test.
 */
using System.Collections.Generic;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.DalneTia.AppInit;
using CYDAVIK.KrakenIoc.Core.V1;
using TMPro;
using UnityEngine;
using Xunit;

namespace CYDAVIK.Tests.Synapse
{
    public class TransmitterTests
    {
        public TransmitterTests()
        {
            // xUnit builds a new instance of this class for every test, so this reset runs before
            // each one.
            EngineLoop.Reset();
        }

        [Fact]
        public void CommandSentAsItsBaseTypeReachesTheListenersOfItsOwnType()
        {
            var received = new List<PlayAgainSC>();
            System.Action<PlayAgainSC> onPlayAgain = received.Add;
            Transmitter.instance.AddListener(onPlayAgain);
            try
            {
                SynapseCommand command = new PlayAgainSC();
                // The static type argument is SynapseCommand, so this checks that delivery follows
                // the runtime type PlayAgainSC.
                Transmitter.instance.Send<SynapseCommand>(command);
                Assert.Same(command, Assert.Single(received));
            }
            finally
            {
                Transmitter.instance.RemoveListener(onPlayAgain);
            }
        }

        [Fact]
        public void ListenersChangedDuringASendAndThrowingListenersDoNotDisturbTheOthers()
        {
            var calls = new List<string>();
            System.Action<PlayAgainSC> late = c => calls.Add("late");
            System.Action<PlayAgainSC> removed = c => calls.Add("removed");
            System.Action<PlayAgainSC> first = c =>
            {
                calls.Add("first");
                Transmitter.instance.RemoveListener(removed);
                Transmitter.instance.AddListener(late);
                throw new System.InvalidOperationException("listener failure");
            };
            System.Action<PlayAgainSC> last = c => calls.Add("last");
            Transmitter.instance.AddListener(first);
            Transmitter.instance.AddListener(removed);
            Transmitter.instance.AddListener(last);
            try
            {
                Transmitter.instance.Send(new PlayAgainSC());
                // Reaching this line shows Send does not rethrow the listener's exception; removed
                // is skipped because it was removed mid-send, and late does not run in the send
                // that added it.
                Assert.Equal(new[] { "first", "last" }, calls);
            }
            finally
            {
                Transmitter.instance.RemoveListener(first);
                Transmitter.instance.RemoveListener(last);
                // late was added inside the send, so it needs removing as well.
                Transmitter.instance.RemoveListener(late);
            }
        }

        [Fact]
        public void SingletonBoundAsITransmitterIsTheInstanceAndKeepsItsListeners()
        {
            var received = new List<TicketSC>();
            System.Action<TicketSC> onTicket = received.Add;
            Transmitter.instance.AddListener(onTicket);
            try
            {
                // The binding CYDAVIKCoreContext makes (there as a global binding).
                var container = new Container();
                container.Bind<ITransmitter>(null).To<Transmitter>().AsSingleton();
                ITransmitter bound = container.Resolve<ITransmitter>();

                // The container must return the existing static instance rather than building a
                // new Transmitter.
                Assert.Same(Transmitter.instance, bound);
                Assert.Same(bound, container.Resolve<ITransmitter>());
                bound.Send(new TicketSC(12));
                // onTicket was added before resolving, so receiving 12 here proves bound shares
                // that listener set.
                Assert.Equal(12, Assert.Single(received).m_points);
            }
            finally
            {
                Transmitter.instance.RemoveListener(onTicket);
            }
        }
    }
}
