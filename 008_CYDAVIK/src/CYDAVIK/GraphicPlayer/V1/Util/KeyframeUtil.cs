/*
 * Builds Unity Keyframe values whose per-side tangent modes are written straight into the struct's
 * non-public m_TangentMode field through reflection. GetNew boxes a new Keyframe, sets the broken
 * flag and the left and right modes on that box, then unboxes it and gives any Stepped side an
 * infinite tangent. The field packs the broken flag in bit 0, the left mode in bits 1–2 and the
 * right mode in bits 3–4. Every setter and getter here reads and writes that same layout.
 */
using System.Reflection;

using UnityEngine;

namespace CYDAVIK.GraphicPlayer.V1.Util
{
    public class KeyframeUtil
    {
        public static Keyframe GetNew(float time, float value, TangentMode leftAndRight)
        {
            return GetNew(time, value, leftAndRight, leftAndRight);
        }
        
        public static Keyframe GetNew(float time, float value, TangentMode left, TangentMode right)
        {
            // The Keyframe is held as object on purpose. FieldInfo.SetValue on a boxed struct
            // changes the box, while a plain Keyframe variable would be passed as a copy and every
            // write would be lost.
            object keyframe = new Keyframe(time, value);
            
            // The broken flag takes bit 0. With left mode 2 and right mode 1, these three calls
            // leave 1 | (2 << 1) | (1 << 3) = 1 | 4 | 8 = 13 in the field.
            SetKeyBroken(keyframe, true);
            SetKeyTangentMode(keyframe, 0, left);
            SetKeyTangentMode(keyframe, 1, right);

            Keyframe ret = (Keyframe)keyframe;
            //Fix for undocumented tangent weighting
            //Tangent mode must be editable for stepped to behave properly: this is only an issue from script
            if (left == TangentMode.Stepped)
            {
                ret.inTangent = Mathf.Infinity;
            }
            if (right == TangentMode.Stepped)
            {
                ret.outTangent = Mathf.Infinity;
            }

            return ret;
        }
    
        /// <summary>
        /// The keyframe argument must be a boxed Keyframe, and the caller unboxes it afterwards to
        /// see the change. A leftRight of 0 writes the left field and any other value writes the
        /// right one. Only mode values 0–3 fit the two-bit field: a left value of 4 shifts to 8 and
        /// lands in the right field, so the readback below then differs and is logged.
        /// </summary>
        public static void SetKeyTangentMode(object keyframe, int leftRight, TangentMode mode)
        {
            System.Type keyframeType = typeof(Keyframe);
            FieldInfo fi = keyframeType.GetField("m_TangentMode", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
        
            int tangentMode = (int)fi.GetValue(keyframe);
        
            if (leftRight == 0)
            {
                tangentMode &= ~0x6;
                tangentMode |= (int)mode << 1;
            }
            else
            {
                tangentMode &= ~0x18;
                tangentMode |= (int)mode << 3;
            }

            fi.SetValue(keyframe, tangentMode);

            if (GetKeyTangentMode(tangentMode, leftRight) != mode)
            {
                Debug.Log("bug");
            }
        }
        
        public static TangentMode GetKeyTangentMode(int tangentMode, int leftRight)
        {
            if (leftRight == 0)
            {
                return (TangentMode)((tangentMode & 0x6) >> 1);
            }
            else
            {
                return (TangentMode)((tangentMode & 0x18) >> 3);
            }
        }
        
        public static TangentMode GetKeyTangentMode(Keyframe keyframe, int leftRight)
        {
            System.Type keyframeType = typeof(Keyframe);
            FieldInfo fi = keyframeType.GetField("m_TangentMode", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
        
            int tangentMode = (int)fi.GetValue(keyframe);
        
            if (leftRight == 0)
            {
                return (TangentMode)((tangentMode & 0x6) >> 1);
            }
            else
            {
                return (TangentMode)((tangentMode & 0x18) >> 3);
            }
        }
        
        /// <summary>
        /// Sets or clears only bit 0 and leaves both tangent-mode fields as they were; like
        /// SetKeyTangentMode, it needs a boxed Keyframe.
        /// </summary>
        public static void SetKeyBroken(object keyframe, bool broken)
        {
            System.Type keyframeType = typeof(Keyframe);
            FieldInfo fi = keyframeType.GetField("m_TangentMode", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
        
            int tangentMode = (int)fi.GetValue(keyframe);
        
            if (broken)
            {
                tangentMode |= 0x1;
            }
            else
            {
                tangentMode &= ~0x1;
            }

            fi.SetValue(keyframe, tangentMode);
        }

    }
}
