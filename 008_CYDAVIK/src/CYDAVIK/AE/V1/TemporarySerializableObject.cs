/*
 * Base of the answer and question display models: an id, a proto id, a name and a list of child
 * objects, which starts empty so children can be added at once.
 */
using UnityEngine;
using System.Collections.Generic;

namespace CYDAVIK.AE.V1
{
    public class TemporarySerializableObject
    {
        public int id { get; set; }

        public int protoId { get; set; }

        public string name { get; set; }

        public List<TemporarySerializableObject> children = new List<TemporarySerializableObject>(); 


    }
}
