/*
 * Serializable pairing of a character Sprite with its Vector3 offset.
 */
using System;
using UnityEngine;

namespace CYDAVIK.StudentHomepage.V1
{
    [Serializable]
    public struct CharacterSpriteWithOffset
    {
        public Sprite m_sprite;
        public Vector3 m_offset;
    }
}
