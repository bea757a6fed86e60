// Examples of the library parts that no screen of the app starts: the coroutine service (001), the screen service (009),
// the data-driven page system (008 DDPS), the MonoMVC table-forms sample and the file and zip updaters (008 Core.Utils.V2). Each
// runs on the engine stand-in and prints what the part did. `dotnet run --project examples [coroutines|screen|ddps|tables|updaters] [-v]`
// (no name: all five).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using CYDAVIK.Core.V1.TableFromsExamples;
using CYDAVIK.CoroutineServices.V1.Core;
using CYDAVIK.CoroutineServices.V1.Interfaces;
using CYDAVIK.DalneTia.Webview;
using CYDAVIK.DDPS;
using CYDAVIK.Core.Utils.V2;
using CYDAVIK.UIServices.V1.Core;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Examples
{
    public static class Program
    {
        static TextWriter Out;

        /// <summary>What the example shows; the program's own Debug output is hidden unless -v is given.</summary>
        static void Say(string line) => Out.WriteLine(line);

        public static int Main(string[] args)
        {
            Out = Console.Out;
            if (args.Contains("-v")) args = args.Where(a => a != "-v").ToArray();
            else Console.SetOut(TextWriter.Null);
            var examples = new Dictionary<string, Action> { { "coroutines", Coroutines }, { "screen", ScreenChanges }, { "ddps", Ddps }, { "tables", Tables }, { "updaters", Updaters } };
            foreach (string name in args.Length > 0 ? args : examples.Keys.ToArray())
            {
                Say("== " + name);
                EngineLoop.Reset();
                examples[name]();
            }
            return 0;
        }

        /// <summary>Routines in two update segments, one waiting on a timer, and a stop by tag.</summary>
        static void Coroutines()
        {
            ICoroutineService service = new CoroutineService();
            service.RunCoroutine(Steps("update", 3), Segment.Update);
            service.RunCoroutine(Steps("late", 3), Segment.LateUpdate);
            service.RunCoroutine(Waiting(service), "waiter");
            service.RunCoroutine(Steps("tagged", 100), "ticker");
            EngineLoop.RunFrames(5);
            Say("stopped by tag 'ticker': " + service.KillCoroutines("ticker"));
            EngineLoop.RunFrames(40);
        }

        static IEnumerator<float> Steps(string name, int count)
        {
            for (int i = 0; i < count; i++)
            {
                Say(name + " step " + i + " (frame " + Time.frameCount + ")");
                yield return 0f;
            }
        }

        static IEnumerator<float> Waiting(ICoroutineService service)
        {
            Say("waiting 1 s from t=" + Time.time.ToString("0.00"));
            yield return service.WaitForSeconds(1f);
            Say("waited until t=" + Time.time.ToString("0.00"));
        }

        /// <summary>The screen service polls the screen: a resize of one ratio, then a turn to portrait.</summary>
        static void ScreenChanges()
        {
            var service = new ScreenService(new CoroutineService());
            service.ScreenSizeChanged += (sender, e) => Say("screen size changed: " + Screen.width + "x" + Screen.height);
            service.AspectRatioChanged += (sender, e) => Say("aspect ratio changed: " + ((float)Screen.width / Screen.height).ToString("0.000"));
            EngineLoop.RunFrames(2);
            Say("resize 1024x768 -> 2048x1536");
            Screen.SetResolution(2048, 1536, true);
            EngineLoop.RunFrames(2);
            Say("turn to 768x1024");
            Screen.SetResolution(768, 1024, true);
            EngineLoop.RunFrames(2);
            Say("device form: " + service.GetDeviceForm().Name);
        }

        /// <summary>DDPS elements by the definition's "type": pages, texts, images and buttons are ScriptableObjects.</summary>
        class ElementSerializer : DDPSElementSerializer<DDPSElement>
        {
            public override DDPSElement Create(Type objectType, JObject jObject) =>
                (DDPSElement)ScriptableObject.CreateInstance(typeof(DDPSElement).Namespace + "." + (string)jObject["type"]);
        }

        class ActionSerializer : DDPSElementSerializer<DDPSClickAction>
        {
            public override DDPSClickAction Create(Type objectType, JObject jObject) =>
                (DDPSClickAction)Activator.CreateInstance(typeof(DDPSClickAction).Assembly.GetType(typeof(DDPSClickAction).Namespace + "." + (string)jObject["type"]));
        }

        /// <summary>
        /// A page read from ddps-page.json, loaded after the app's start (asset storage and the CDN root from the server
        /// stand-in) onto the host's DDPS prefabs: its text, its image and its button's back action.
        /// </summary>
        static void Ddps()
        {
            using var server = Host.Scenes.Start();
            EngineLoop.RunUntil(() => UnityWebviewController.instance?.m_Webview?.currentUrl?.Contains("/home_page.php") == true, 3000);
            var settings = new JsonSerializerSettings { Converters = { new ElementSerializer(), new ActionSerializer() } };
            var page = JsonConvert.DeserializeObject<DDPSElement>(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "ddps-page.json")), settings) as DDPSPage;
            Say("page '" + page.m_pageID + "' with " + page.m_elements.Count + " elements: " + string.Join(", ", page.m_elements.Select(e => e.GetType().Name)));
            Transmitter.instance.AddListener<NativeBackButtonPressedSC>(c => Say("button action: NativeBackButtonPressedSC sent"));

            new DDPSPageSystemLoader().LoadPage(page);
            EngineLoop.RunUntil(() => UnityEngine.Object.FindObjectsOfType<Image>().Any(i => i.name.StartsWith("Image") && i.sprite != null), 600);
            Transform content = GameObject.Find("Page(Clone)")?.transform.Find("Content");
            foreach (Transform element in content)
                Say("  " + element.name + (element.GetComponent<TMP_Text>() is TMP_Text t ? ": text '" + t.text + "'" : "")
                    + (element.GetComponent<Image>()?.sprite is Sprite s ? ": sprite " + s.texture.width + "x" + s.texture.height : ""));
            content.GetComponentInChildren<Button>().onClick.Invoke();
        }

        /// <summary>The table-forms sample's scene: its first table, then the next one.</summary>
        static void Tables()
        {
            Host.Scenes.Register();
            SceneManager.LoadScene("TableScene");
            EngineLoop.RunFrames(2);
            var builder = UnityEngine.Object.FindObjectOfType<TableViewBuilder>();
            Say("shown: " + builder.tableView.name + " with " + builder.currectAnswers.Count + " answers");
            Facade.instance.Run(new ShowNextTableIC(false));
            EngineLoop.RunUntil(() => CYDAVIK.Core.V1.Frameworks.MonoMVC.View.instance.IsCommandQueueEmptyAndLastCommandFinishPlay(), 200);
            Say("next: " + builder.tableView.name + " with " + builder.currectAnswers.Count + " answers");
        }

        /// <summary>
        /// Each updater downloads from the server stand-in into a folder: the file updater a list of its files (each saved under the
        /// name the server gives), the zip updater a folder of its data, which the stand-in serves as a zip, unpacked.
        /// </summary>
        static void Updaters()
        {
            using var server = new Server.ServerStandIn(Path.Combine(AppContext.BaseDirectory, "ServerData"));
            string folder = Path.Combine(Path.GetTempPath(), "updaters-" + Guid.NewGuid().ToString("N"));
            Update(new FilesUpdater(), new List<string> { server.Url + "/pets/rex.json", server.Url + "/pets/rex.png", server.Url + "/classroom/greeting.mp3" }, Path.Combine(folder, "files"));
            // The zip updater's constructor is private and nothing makes one: made as its test makes it.
            Update((ZipUpdater)Activator.CreateInstance(typeof(ZipUpdater), true), new List<string> { server.Url + "/songs" }, Path.Combine(folder, "zip"));
            Directory.Delete(folder, true);
        }

        static void Update(IUpdater updater, List<string> urls, string folder)
        {
            Say(updater.GetType().Name + ": " + string.Join(", ", urls.Select(u => new Uri(u).AbsolutePath)) + " into " + Path.GetFileName(folder) + "/");
            var done = new ManualResetEventSlim();
            updater.onDownloadProgress = (downloaded, total) => Say("  " + downloaded + " of " + total + " downloaded");
            updater.onDownloadComplete = done.Set;
            updater.Download(urls, folder);
            Say(done.Wait(10000) ? "  complete; saved:" : "  not complete after 10 s; saved:");
            foreach (string file in Directory.GetFiles(folder, "*", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal))
                Say("    " + Path.GetRelativePath(folder, file) + " (" + new System.IO.FileInfo(file).Length + " bytes)");
        }
    }
}
