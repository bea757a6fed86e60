/*
 * Empty class with no members.
 */
using UnityEngine;

namespace CYDAVIK.DDPS
{
    public class DDPSPageLoader
    {
    }
}
