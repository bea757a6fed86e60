using UnityEngine;
using System;

namespace CYDAVIK.Puzzles.V1.Jigsaw
{
    /// <summary>
    /// Encodes the four edge types of a piece
    /// </summary>
    public class EdgesConfiguration : EdgesAttributes<EdgeTypeEnum>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="EdgesConfiguration"/> class.
        /// </summary>
        public EdgesConfiguration() : base()
        {
        }

        /// <summary>
        /// Serves as a hash function for a particular type. <see cref="Object.GetHashCode"/> is suitable for use in hashing algorithms and data structures
        /// like a hash table.
        /// This specialization takes advantage of the bit minimal bit encoding we do for the edge arrangement and
        /// produces an integer that effectively encodes all four edges, where each edge is represented by its respective tab position (inner/outter) and edge type (blank, female, male)
        /// </summary>
        /// <returns>A 32-bit signed integer hash code.</returns>
        public override int GetHashCode()
        {
            // Each edge takes a 4-bit slot, edge N at bits 4N to 4N+3; the low two bits hold the
            // edge index and the upper two the edge type.
            int hash = 0;
            int counter = 0;
            foreach (EdgeEnum edge in Enum.GetValues(typeof(EdgeEnum)))
            {
                int edge_index = (int)edge;
                // The type value is shifted left by 2, so only values 0 to 3 stay inside the
                // edge's 4-bit slot; larger values spill into the next edge.
                int idx = (int)m_edges[edge_index];
                //                                  [ shift the edge descriptor  2 * cardinal direction ]
                //       [     `or` to any previously encoded edge descriptors   ]         [ shift back to original bit position]
                //               make up the bit pattern as [ tab flag bit] [edge type bit]
                hash |= ((edge_index | (idx << 2)) << (counter * 4));
                counter++;
            }
            return hash;
        }
    }
}
