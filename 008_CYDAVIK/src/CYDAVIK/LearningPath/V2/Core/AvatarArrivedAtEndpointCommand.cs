/*
 * Dispatched when the avatar comes to rest at a path endpoint; Start is used for index 0 and End
 * for any other endpoint.
 */
using System;
using CYDAVIK.KrakenIoc.Core.V1.Interfaces;

namespace CYDAVIK.LearningPath.V2.Core
{
    public class AvatarArrivedAtEndpointCommand : ICommand
    {
        public AvatarArrivedAtEndpointCommand(EndpointType type)
        {
            Type = type;
        }

        public EndpointType Type { get; private set; }

        public enum EndpointType
        {
            Start,
            End
        }
    }
}
