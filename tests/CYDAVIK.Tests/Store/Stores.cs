using System;
using System.Linq;
using CYDAVIK.Core.Synapse.V1;
using Server;
using UnityEngine;
using UnityEngine.EventSystems;

namespace CYDAVIK.Tests.Store
{
    /// <summary>
    /// A store as the app opens it from the start (the host's store scenes and prefabs), with the server's answers as input.
    /// </summary>
    public static class Stores
    {
        /// <summary>Items "name:tickets[:owned|:xN]": one sku each (sku 100 + index), or N skus (sku 100·k + index).</summary>
        public static string Items(params string[] items) =>
            "{ \"success\": true, \"payload\": { \"store_items\": [" + string.Join(",", items.Select((s, i) =>
            {
                string[] p = s.Split(':');
                int skus = p.Length > 2 && p[2].StartsWith("x") ? int.Parse(p[2].Substring(1)) : 1;
                return "{ \"item_id\": " + (i + 1) + ", \"name\": \"" + p[0] + "\", \"tickets\": \"" + p[1] + "\", \"is_new\": false, \"item_properties\": [], \"skus\": { " +
                    string.Join(",", Enumerable.Range(0, skus).Select(k => "\"" + (100 * (k + 1) + i) + "\": { \"is_owned\": " + (p.Length > 2 && p[2] == "owned" ? "true" : "false") +
                    ", \"swatch_image_path\": \"/s.png\", \"store_image_path\": \"/i.png\", \"image\": { \"path\": \"i.png\", \"x_offset\": 0, \"y_offset\": 0 }, \"audio_path\": \"a.mp3\" }")) + " } }";
            })) + "] } }";

        /// <summary>
        /// Boots, logs in with <paramref name="points"/> tickets and goes to <paramref name="scene"/> by the navigation the app uses; the store
        /// and its items are the stand-in's documents unless <paramref name="storeGet"/> or <paramref name="items"/> answer instead.
        /// </summary>
        public static ServerStandIn Open(string scene, int points, string storeGet = null, string items = null, Action<ServerStandIn> answers = null, System.Collections.Generic.Dictionary<string, string> parameters = null)
        {
            ServerStandIn server = App.Boot();
            server.SetAnswer("api/member_login", System.IO.File.ReadAllText(System.IO.Path.Combine(AppContext.BaseDirectory, "ServerData", "api", "member_login.json")).Replace("\"points\": 0", "\"points\": " + points));
            answers?.Invoke(server);
            if (storeGet != null) server.SetAnswer("api/store_get", storeGet);
            if (items != null) server.SetAnswer("api/shopping_get_category_items", items);
            App.GoToLoginPage();
            App.Login("kid@example.test", "secret");
            App.RunTo("StudentHomepageMain");
            Transmitter.instance.Send(new NavigationEventRequestedSC(scene, parameters, false));
            App.RunTo(scene);
            return server;
        }
    }
}
