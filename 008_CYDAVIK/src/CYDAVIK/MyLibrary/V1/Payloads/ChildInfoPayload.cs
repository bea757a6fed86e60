/*
 * Json.NET shape for the child's id, username, avatar path and ticket count. It is filled through
 * attributed protected setters and copied into UserInfo by UserInfo.Populate.
 */
using Newtonsoft.Json;
using CYDAVIK.MyLibrary.V1.Payloads.Interfaces;

namespace CYDAVIK.MyLibrary.V1.Payloads
{
    public class ChildInfoPayload : IChildInfoPayload
    {
        [JsonProperty("id")]
        public long Id { get; protected set; }

        [JsonProperty("username")]
        public string UserName { get; protected set; }

        [JsonProperty("avatar")]
        public string AvatarImagePath { get; protected set; }

        [JsonProperty("tickets")]
        public int Tickets { get; protected set; }
    }
}
