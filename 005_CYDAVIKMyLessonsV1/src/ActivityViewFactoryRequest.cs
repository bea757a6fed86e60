using UnityEngine;
using CYDAVIK.MyLessons.V1.Interfaces;

namespace CYDAVIK.MyLessons.V1
{
    /// <summary>
    /// A pooled activity object and the activity it shows.
    /// </summary>
    public class ActivityViewFactoryRequest : IActivityViewFactoryRequest
    {
        public IActivityModel Model { get; set; }
        public GameObject Target { get; set; }
    }
}
