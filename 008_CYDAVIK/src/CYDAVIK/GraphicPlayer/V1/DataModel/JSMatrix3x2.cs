/*
 * Stores a 2x3 affine transform as six decimals, in rows m00 m01 m02 and m10 m11 m12, and
 * serializes through JSMatrix3x2Converter as one string. Instances come from the decimal or float
 * constructors, from GetMatrixWithDalneTiaFlashOrder for column-ordered input, or from
 * GetRotationScaleMatrix with zero translation. EqualsIgnoreTranslation compares only the four
 * linear entries within a tolerance. The implicit conversion hands that linear part to Unity as a
 * Matrix4x4.
 */
using CYDAVIK.GraphicPlayer.V1.Converter;
using Newtonsoft.Json;
using UnityEngine;

namespace CYDAVIK.GraphicPlayer.V1.DataModel
{
    [JsonConverter (typeof(JSMatrix3x2Converter))]
    public class JSMatrix3x2
    {
        public decimal m00;
        public decimal m01;
        public decimal m02;
        public decimal m10;
        public decimal m11;
        public decimal m12;

        public JSMatrix3x2(decimal m00, decimal m01, decimal m02, decimal m10, decimal m11, decimal m12)
        {
            this.m00 = m00;
            this.m01 = m01;
            this.m02 = m02;
            this.m10 = m10;
            this.m11 = m11;
            this.m12 = m12;
        }

        /// <summary>
        /// The float-to-decimal cast keeps at most seven significant digits, and it throws
        /// OverflowException for NaN, infinities or out-of-range values.
        /// </summary>
        public JSMatrix3x2(float m00, float m01, float m02, float m10, float m11, float m12)
        {
            this.m00 = (decimal)m00;
            this.m01 = (decimal)m01;
            this.m02 = (decimal)m02;
            this.m10 = (decimal)m10;
            this.m11 = (decimal)m11;
            this.m12 = (decimal)m12;
        }

        /// <summary>
        /// Takes entries column by column: (a,b,c,d,e,f) gives m00=a, m10=b, m01=c, m11=d, m02=e,
        /// m12=f.
        /// </summary>
        public static JSMatrix3x2 GetMatrixWithDalneTiaFlashOrder(decimal p0,decimal p1, decimal p2, decimal p3, decimal p4, decimal p5)
        {
            return new JSMatrix3x2(p0, p2, p4, p1, p3, p5);
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            if (obj.GetType() != typeof(JSMatrix3x2))
            {
                return false;
            }

            var jsm = (JSMatrix3x2)obj;

            return
                (m00 == jsm.m00) &&
                (m01 == jsm.m01) &&
                (m02 == jsm.m02) &&
                (m10 == jsm.m10) &&
                (m11 == jsm.m11) &&
                (m12 == jsm.m12);
        }

        public override int GetHashCode()
        {
            return 
                (m00.GetHashCode()) ^
                (m01.GetHashCode()) ^
                (m02.GetHashCode()) ^
                (m10.GetHashCode()) ^
                (m11.GetHashCode()) ^
                (m12.GetHashCode());
        }

        public override string ToString()
        {
            return string.Format("[Matrix3x2: m00={0}, m01={1}, m02={2}, m10={3}, m11={4}, m12={5}]", m00, m01, m02, m10, m11, m12);
        }

        public bool EqualsIgnoreTranslation(JSMatrix3x2 matrix, float tolerance)
        {
            //to be more accurate we should be considering the translation + the transformPoint (the center of the matrix transformation).
            //but in our case it is almost always matrix.m02 ? 0 equivalent to the center being 0,0 in every sprite and matrix is always aplied from 0,0 too.
            tolerance = Mathf.Abs(tolerance);
            // Each difference is computed in decimal and then cast to float. The check uses a
            // strict greater-than, so a difference exactly equal to the tolerance still passes,
            // and m02 and m12 are never compared.
            if (Mathf.Abs((float)(this.m00 - matrix.m00)) > tolerance)
            {
                return false;
            }
            if (Mathf.Abs((float)(this.m01 - matrix.m01)) > tolerance)
            {
                return false;
            }
            if (Mathf.Abs((float)(this.m10 - matrix.m10)) > tolerance)
            {
                return false;
            }
            if (Mathf.Abs((float)(this.m11 - matrix.m11)) > tolerance)
            {
                return false;
            }
            return true;
        }

        public static JSMatrix3x2 GetRotationScaleMatrix(float rotation, float scaleX, float scaleY, float skew)
        {
            //based on unity3D internal C++ code.
            float c = Mathf.Cos(rotation);
            float s = Mathf.Sin(rotation);
            float negS = -Mathf.Sin(rotation);
            float negC = Mathf.Cos(rotation);
            float sx, sy;
            float hx, hy, tx, ty;

            // With hx and hy at 0 and tx and ty at 1, the first stage below reduces to sx, 0,
            // sy*skew and sy.
            hx = 0.0f;
            hy = 0.0f;
            sx = scaleX;
            sy = scaleY;
            tx = 1.0f;
            ty = 1.0f;

            float skx = skew;
            float sky = 0;


            float _rxS = sx * tx + hx * skx;
            float _trxS = sx * sky + hx * ty;
            float _rmxS = hy * tx + sy * skx;
            float _tmxS = hy * sky + sy * ty;
            float skXxRX = _rxS;
            float skXxTRX = _trxS;
            float skXxRMX = _rmxS;
            float skXxTMX = _tmxS;


            // Rotation is in radians, as Mathf.Cos and Mathf.Sin expect.
            _rxS = skXxRX * c + skXxTRX * negS;
            _trxS = skXxRX * s + skXxTRX * negC;
            _rmxS = skXxRMX * c + skXxTMX * negS;
            _tmxS = skXxRMX * s + skXxTMX * negC;

            // The swap exchanges the two off-diagonal terms, giving m00 = sx*cos, m01 =
            // sy*(skew*cos - sin), m10 = sx*sin and m11 = sy*(skew*sin + cos). For rotation pi/2,
            // scale 1 and skew 0, that is about 0, -1, 1, 0.
            float rxSkRx = _rxS, skRxSkRmx = _trxS, skTrxxRx = _rmxS, skTrxSkRmx = _tmxS;
            float swap = skRxSkRmx;
            skRxSkRmx = skTrxxRx;
            skTrxxRx = swap;

            return new JSMatrix3x2(rxSkRx, skRxSkRmx, 0, skTrxxRx, skTrxSkRmx, 0);
        }

        /// <summary>
        /// Field m01 goes to the Matrix4x4 m10 slot and m10 goes to m01, so the 2x2 part is
        /// transposed relative to the field names. m03 and m13 stay 0.
        /// </summary>
        public static implicit operator Matrix4x4(JSMatrix3x2 m32)
        {
            return new Matrix4x4
            {
                m00 = (float)m32.m00,
                m10 = (float)m32.m01,

                m01 = (float)m32.m10,
                m11 = (float)m32.m11,

                m22 = 1,
                m33 = 1,
            };
        }
    }
}
