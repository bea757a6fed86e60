/*
 * Converts JSMatrix3x2 to and from one JSON string of the form matrix(a,b,c,d,e,f), which lists
 * the entries column by column: m00, m10, m01, m11, m02, m12. Writing formats the fields in that
 * order with invariant culture. Reading splits the string and passes the six numbers to
 * GetMatrixWithDalneTiaFlashOrder, which puts them back into their row fields, so the two
 * directions round-trip.
 */
using System;
using System.Globalization;
using CYDAVIK.GraphicPlayer.V1.DataModel;
using Newtonsoft.Json;

namespace CYDAVIK.GraphicPlayer.V1.Converter

{
    [JsonConverter (typeof(JSMatrix3x2))]
    public class JSMatrix3x2Converter : JsonConverter
    {
        public override void WriteJson (JsonWriter writer, object value, JsonSerializer serializer)
        {
            if (value is JSMatrix3x2)
            {
                var jsMatrix = (JSMatrix3x2)value;
                // The placeholder order {0},{3},{1},{4},{2},{5} picks m00, m10, m01, m11, m02,
                // m12, and invariant culture keeps a dot as the decimal separator on any locale.
                var matrixString =
                    String.Format (CultureInfo.InvariantCulture, "matrix({0},{3},{1},{4},{2},{5})",
                        jsMatrix.m00, jsMatrix.m01, jsMatrix.m02,
                        jsMatrix.m10, jsMatrix.m11, jsMatrix.m12);
                writer.WriteValue (matrixString);
            }
            else {
                throw new Exception (String.Format("Unexpected value when converting Matrix3x2, got {0}.", value.GetType ()));
            }
        }

        public override System.Object ReadJson (JsonReader reader, Type objectType, System.Object existingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null)
            {
                return null;
            }

            if (reader.TokenType != JsonToken.String) {
                throw new Exception (String.Format("Unexpected token parsing matrix . Expected \"matrix(m00,m10,m01,m11,m20,m21)\", got {0}.", reader.TokenType));
            }

            var value = reader.Value.ToString ();
            // Splitting "matrix(1,0,0,1,5,7)" gives ["matrix","1","0","0","1","5","7",""], so the
            // numbers are at indices 1 to 6; fewer than six numbers throws on indexing, and a
            // non-numeric part throws from decimal.Parse.
            var values = value.Split(new char[] { '(', ',', ')' });

            var jsMatrix = JSMatrix3x2.GetMatrixWithDalneTiaFlashOrder
            (
                decimal.Parse (values[1], CultureInfo.InvariantCulture), decimal.Parse(values[2], CultureInfo.InvariantCulture), decimal.Parse(values[3], CultureInfo.InvariantCulture),
                decimal.Parse (values[4], CultureInfo.InvariantCulture), decimal.Parse(values[5], CultureInfo.InvariantCulture), decimal.Parse(values[6], CultureInfo.InvariantCulture)
            );

            return jsMatrix;
        }

        public override bool CanConvert (Type objectType)
        {
            return objectType == typeof(JSMatrix3x2);
        }
    }
}
