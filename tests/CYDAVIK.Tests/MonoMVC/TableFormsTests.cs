/*
 * Each test resets the engine loop and the Facade singleton, loads TableScene and waits for its
 * TableViewBuilder. The model and document are built from code unless a test clears that flag, in
 * which case they are read from streaming assets. Input commands go through Facade.Run and change
 * the TableDocument at once, while their output commands wait in the View's queue. The view only
 * catches up when frames are pumped until that queue is empty and the last command has finished.
 */
using System.Collections.Generic;
using System.IO;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using CYDAVIK.Core.V1.TableFromsExamples;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace CYDAVIK.Tests.MonoMVC
{
    /// <summary>
    /// The framework's own table forms sample: input commands change the table document, their
    /// output commands play on the view in order and the view builder shows the tables.
    /// </summary>
    public class TableFormsTests
    {
        public TableFormsTests()
        {
            // The Facade outlives a single test, so it is released and the from-code flag is set
            // before every test; the two loading tests clear the flag themselves.
            EngineLoop.Reset();
            Facade.instance.Release();
            Facade.testCreateModelAndDocumentFromCode = true;
        }

        /// <summary>The sample's scene (the host's art): the card and row prototypes, the view with the scene controller and the table view builder.</summary>
        private static TableViewBuilder BuildScene()
        {
            // Scenes have to be registered before LoadScene can find TableScene by name, and the
            // builder only exists once frames run, so the wait is bounded at 10.
            Host.Scenes.Register();
            SceneManager.LoadScene("TableScene");
            Assert.True(EngineLoop.RunUntil(() => Object.FindObjectOfType<TableViewBuilder>() != null, 10), "the table scene");
            return Object.FindObjectOfType<TableViewBuilder>();
        }

        private static bool Played()
        {
            // Returns false if the queue has not drained within the bound of 200, which is why the
            // tests assert on its result.
            return EngineLoop.RunUntil(() => View.instance.IsCommandQueueEmptyAndLastCommandFinishPlay(), 200);
        }

        private static TableDocument Document()
        {
            // The cast of a null active document gives null, which is what the missing-document
            // test sees.
            return (TableDocument)Facade.instance.currentModel.activeDocument;
        }

        [Fact]
        public void TableIsShownAnswerTakenThenNextTableAndProgressPlayed()
        {
            var builder = BuildScene();
            // One frame lets the view builder show the first table and its answer rows.
            EngineLoop.RunFrame();

            Assert.IsType<TableModel>(Facade.instance.currentModel);
            Assert.Equal(1, Document().selectedTableId);
            Assert.Equal("table_1_First table", builder.tableView.name);
            Assert.Equal(4, builder.currectAnswers.Count);
            // The third answer row sits at y = -200 in the table's local space.
            Assert.Equal(new Vector3(0, -200, 0), builder.currectAnswers[2].transform.localPosition);

            // Answer 2 and then answer 1 are tapped, so selection is exclusive: only the last
            // tapped row stays selected and its image turns red.
            App.Tap(builder.currectAnswers[2].transform.Find("image").gameObject);
            App.Tap(builder.currectAnswers[1].transform.Find("image").gameObject);
            Assert.True(builder.currectAnswers[1].isSelected);
            Assert.False(builder.currectAnswers[2].isSelected);
            Assert.Equal(Color.red, builder.currectAnswers[1].image.color);

            // The first table takes a second to play, so the next one waits for it.
            Facade.instance.Run(new ShowNextTableIC(false));
            // The document moves to table 2 as soon as Run returns, but after a frame the view
            // still shows table 1, because the new output commands wait behind the one still
            // playing.
            Assert.Equal(2, Document().selectedTableId);
            EngineLoop.RunFrame();
            Assert.Equal("table_1_First table", builder.tableView.name);
            Assert.True(Played());
            Assert.Equal("table_2_Second table", builder.tableView.name);
            // Only one TableView remains, so the next table replaces the old one rather than
            // stacking on it.
            Assert.Single(builder.GetComponentsInChildren<TableView>());

            // This output command is added straight to the View with no input command. It is still
            // playing after 15 frames, and the queue drains later.
            View.instance.AddCommands(new List<OutputCommand> { new ChangeProgresstOC(1, 3, 1, 0) });
            EngineLoop.RunFrames(15);
            Assert.False(View.instance.IsCommandQueueEmptyAndLastCommandFinishPlay());
            Assert.True(Played());
        }

        [Fact]
        public void PastTheLastTableAMessageIsShownAndTheTableStays()
        {
            var builder = BuildScene();
            EngineLoop.RunFrame();
            // Two steps from table 1 reach table 3, the last of the three.
            Facade.instance.Run(new ShowNextTableIC(false));
            Facade.instance.Run(new ShowNextTableIC(false));
            Assert.True(Played());
            var messages = new List<string>();
            // The listener is added only after the first two steps have played, so it collects
            // messages from the third step alone.
            Application.logMessageReceived += (text, stack, type) => messages.Add(text);

            Facade.instance.Run(new ShowNextTableIC(false));
            Assert.True(Played());

            // Going past the last table sets the selected id to -1 and logs a message, while the
            // view keeps showing table 3.
            Assert.Equal(-1, Document().selectedTableId);
            Assert.Contains("No Table: This is a last table of 3)", messages);
            Assert.Equal("table_3_Third table", builder.tableView.name);
        }

        [Fact]
        public void SceneLoadsTheDocumentFromStreamingAssetsWhenNotBuiltInCode()
        {
            Facade.testCreateModelAndDocumentFromCode = false;
            // With the flag off, the scene reads doc_1/main.xml under
            // streamingAssets/tablemodel/initialdocs.
            var folder = Path.Combine(Application.streamingAssetsPath, "tablemodel", "initialdocs", "doc_1");
            Directory.CreateDirectory(folder);
            // Every element carries a namespace attribute naming the C# namespace of its type.
            const string ns = "namespace=\"CYDAVIK.Core.V1.TableFromsExamples\"";
            File.WriteAllText(Path.Combine(folder, "main.xml"),
                "<TableDocument " + ns + " id=\"1\" maxTimePerQuestion=\"20\"><TableContainer " + ns + ">" +
                "<Table " + ns + " id=\"5\" protoId=\"19\" name=\"Loaded\"><Row " + ns + " id=\"0\"/><Row " + ns + " id=\"1\"/></Table>" +
                "</TableContainer></TableDocument>");
            try
            {
                var builder = BuildScene();
                EngineLoop.RunFrame();

                // The values come from the XML: maxTimePerQuestion is 20, the view is named
                // table_{id}_{name} (table_5_Loaded), and the two Row elements give two answers.
                Assert.Equal(20f, Document().maxTimePerQuestion);
                Assert.Equal("table_5_Loaded", builder.tableView.name);
                Assert.Equal(2, builder.currectAnswers.Count);
            }
            finally
            {
                // The whole tablemodel folder is deleted even on failure, so later tests that
                // expect no document, such as the next one, find none.
                Directory.Delete(Path.Combine(Application.streamingAssetsPath, "tablemodel"), true);
            }
        }

        [Fact]
        public void MissingDocumentGivesAMessageAndNoTable()
        {
            Facade.testCreateModelAndDocumentFromCode = false;
            var messages = new List<string>();
            // The listener is added before the scene loads so that it catches the load failure.
            Application.logMessageReceived += (text, stack, type) => messages.Add(text);

            var builder = BuildScene();
            EngineLoop.RunFrame();

            Assert.IsType<TableModel>(Facade.instance.currentModel);
            // A TableModel is still created, but with no active document, so no table view is
            // built.
            Assert.Null(Facade.instance.currentModel.activeDocument);
            Assert.Contains(messages, m => m.StartsWith("Can not load document: doc_1"));
            Assert.Null(builder.tableView);
        }
    }
}
