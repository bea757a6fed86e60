using System;
using System.Collections.Generic;
using System.Linq;
using CYDAVIK.Art.V1.FreeDraw;
using CYDAVIK.ArtActivities.UI;
using CYDAVIK.Core.V1.Doodle;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Core.V1.UI;
using CYDAVIK.DalneTia.Activities.V1;
using Server;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace CYDAVIK.Tests.Art
{
    /// <summary>The art toolbox as free draw opens it from the start (its toolbox controller), and picking from it.</summary>
    public class ArtToolBoxTests : IDisposable
    {
        public ArtToolBoxTests()
        {
            EngineLoop.Reset();
        }

        public void Dispose()
        {
            EngineLoop.Reset();
        }

        [Fact]
        public void FreeDrawOpensTheToolboxAndItsToolAndColourGoToTheModel()
        {
            // The subject page's Free Draw: a start naming no picture, a page with no picture under its one layer.
            ServerStandIn server = FreeDrawTests.Open("6003");
            Assert.StartsWith("[\"freedraw\",\"\",", server.Requests.Single(r => r.Path == "api/user_start_user_art_activity").Form["arguments"]);
            ArtToolBox toolbox = ArtToolBox.Find();
            var model = (DrawingModel)Facade.instance.currentModel;
            var doc = (DrawingDocument)model.activeDocument;
            Assert.Equal(doc.layers.GetMinId(), doc.GetActiveLayer().id);
            // Initialize: the draw tools' first tool, in the picker's default green.
            Assert.Equal(0, toolbox.currentToolContainer);
            Assert.Equal(0, model.toolbox.GetSelectedToolContainer().selectedToolId);
            Assert.Equal(ColorPicker.DEFAULT_COLOR, doc.primaryColor);

            // The tool panel's third tool (the panel opened from the tool row's icon), then a darker tone of the tool set's colour picker
            // (the buttons the prefab's arrays hold).
            PickTool(toolbox, 2);
            // The tool set's palette button opens its colour picker.
            var toolSet = toolbox.GetComponentInChildren<ToolSet>(true);
            var picker = toolSet.GetComponentInChildren<ColorPicker>(true);
            Assert.False(picker.gameObject.activeInHierarchy);
            App.Tap(App.Child(toolSet.transform, "m_buttonPallete"));
            EngineLoop.RunFrames(2);
            Assert.True(picker.gameObject.activeInHierarchy);
            GameObject tone = Buttons(picker, "m_colorTones")[1];
            Color colour = tone.GetComponent<Image>().color;
            Assert.NotEqual(ColorPicker.DEFAULT_COLOR, colour);
            App.Tap(tone);
            EngineLoop.RunFrames(2);
            Assert.Equal(2, model.toolbox.GetSelectedToolContainer().selectedToolId);
            Assert.Equal(2, toolbox.currentSelectTool);
            Assert.Equal(colour, doc.primaryColor);
            Assert.Equal(colour, toolbox.selectedColor);
        }

        /// <summary>A tap on the tool row's icon opens the tool panel (the draw tools); a tap there on its tool <paramref name="index"/>.</summary>
        internal static void PickTool(ArtToolBox toolbox, int index)
        {
            App.Tap(toolbox.GetComponentInChildren<ToolSet>(true).toolNavigationList.gameObject);
            GameObject tool = Buttons(toolbox.GetComponentInChildren<ToolPanel>(true), "m_toolsList")[index];
            App.Run(() => tool.activeInHierarchy, "the tool panel");
            App.Tap(tool);
            EngineLoop.RunFrames(2);
        }

        /// <summary>A panel's buttons, as its prefab's array holds them.</summary>
        internal static GameObject[] Buttons(Component panel, string field) =>
            (GameObject[])panel.GetType().GetField(field, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(panel);
    }
}
