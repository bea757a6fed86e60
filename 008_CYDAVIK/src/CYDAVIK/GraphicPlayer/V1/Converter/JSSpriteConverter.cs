using System;
using CYDAVIK.GraphicPlayer.V1.DataModel;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace CYDAVIK.GraphicPlayer.V1.Converter
{
    /// <summary>
    /// Picks the concrete sprite class from the JSON "type" field before any fields are filled:
    /// "graphic" gives JSSprite, "spk" gives JSSpkSprite, and any other value gives null.
    /// </summary>
    public class JSSpriteConverter : JsonCreationConverter<JSSprite>
    {
        protected override JSSprite Create(Type objectType, JObject jsonObject)
        {
            switch (jsonObject["type"].ToString())
            {
                case "graphic":
                    return new JSSprite();
                case "spk":
                    return new JSSpkSprite();
                default:
                    break;
            }

            return null;
        }
    }
}
