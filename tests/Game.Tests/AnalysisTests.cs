using System.Collections.Generic;
using Phoenix.Gameplay;
using Phoenix.LogicManager;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Base of the screen and puzzle tests: a game started from the title menu, script subroutines
    /// registered as the level diagrams register them, and clicks on drawn textures and labels.
    /// </summary>
    public abstract class ScreenTest : GameTest
    {
        /// <summary>The subroutines run so far, in order.</summary>
        protected readonly List<string> Called = new List<string>();

        protected static PosMoeSaveElementsObject SaveElements
        {
            get { return (LogicManager.InterfaceManager.CustomSaveElements as PosMoeSaveElements).SaveElements; }
        }

        protected static void StartGame()
        {
            StartAt(Program.TitleScene);
            Host.RunFrames(2);
            ClickLabel("New Game");
            Host.RunFrames(100);
        }

        /// <summary>Registers subroutines that note their call and return at once.</summary>
        protected void Scripts(params string[] names)
        {
            foreach (var name in names)
                LogicManager.InterfaceManager.AddSubroutine(name, new Script { Name = name, Calls = Called });
        }

        class Script : IAction
        {
            public List<string> Calls;
            public string Name { get; set; }
            public string ScriptName { get; set; }
            public void Trigger()
            {
                Calls.Add(Name);
                LogicManager.InterfaceManager.ReturnFromSubroutine(Name);
            }
        }

        /// <summary>The last frame's drawing of that texture, or of its On/Off state.</summary>
        protected static DrawCall Drawn(string texture)
        {
            foreach (var call in Host.Screenshot)
                if (call.Texture == texture || call.Texture == texture + "On" || call.Texture == texture + "Off" || call.Texture == texture + "_On" || call.Texture == texture + "_Off")
                    return call;
            return null;
        }

        /// <summary>Every drawing of the textures in the last frame, in drawing order.</summary>
        protected static List<DrawCall> AllDrawn(params string[] textures)
        {
            var calls = new List<DrawCall>();
            foreach (var call in Host.Screenshot)
                if (System.Array.IndexOf(textures, call.Texture) >= 0)
                    calls.Add(call);
            return calls;
        }

        protected static void Click(DrawCall call)
        {
            Host.Click(call.Rect.center.x, call.Rect.center.y);
        }

        protected static void ClickTexture(string texture)
        {
            var call = Drawn(texture);
            Assert.True(call != null, "No texture " + texture + " on the screen.");
            Click(call);
        }

        /// <summary>Clicks the top-left corner of a texture (the small buttons laid over an icon).</summary>
        protected static void ClickCorner(string texture)
        {
            var call = Drawn(texture);
            Host.Click(call.Rect.x + 1, call.Rect.y + 1);
        }
    }

    public class AnalysisTests : ScreenTest
    {
        static List<AnalysisDataPoint> StrangerPoints()
        {
            return new List<AnalysisDataPoint>
            {
                new AnalysisDataPoint { Key = "Hands", Content = "Paint on his hands." },
                new AnalysisDataPoint { Key = "Voice", Content = "A soft, low voice." },
            };
        }

        [Fact]
        public void ItemAnalysisCyclesReferencesChecksFinishAndExitsToTheDossier()
        {
            StartGame();
            Scripts("Analysis_Amulet_Solved");
            PosMoeItemAnalysis.Create().Show("Amulet");
            Host.RunFrame();

            ClickTexture("Analyze");
            Assert.Contains("TRISKELION", Labels());
            ClickTexture("Select");
            ClickTexture("Finish");
            Assert.Contains("_TryAgainMessage", Labels());
            Assert.Null(Drawn("Exit"));
            ClickTexture("Button");

            ClickTexture("Analyze");
            ClickTexture("Right");
            Assert.Contains("OUROBOROS", Labels());
            ClickTexture("Select");
            ClickTexture("Finish");
            Assert.True(PosScript.GetGlobalBool("Analysis_Amulet_IsSolved"));
            Assert.Equal(new[] { "Analysis_Amulet_Solved" }, Called);
            Assert.Equal(1, SaveElements.itemAnalysisMap["Amulet"]["Engraving"]);
            Assert.Contains("Amulet_Solution", Labels());

            ClickTexture("Exit");
            Assert.True(((Phoenix.Ui.Moe.InterfaceManager)LogicManager.InterfaceManager).Cellphone.IsOpen());
            Assert.Null(Drawn("Layer1"));
        }

        [Fact]
        public void PeopleAnalysisHidesAndShowsCandidatesThenChecksTheSelectedMatch()
        {
            StartGame();
            Scripts("Analysis_Stranger_Solved");
            var analysis = PosMoePeopleAnalysis.Create();
            analysis.Show("Stranger", StrangerPoints(), 0.5f);
            Host.RunFrame();

            ClickCorner("Analysis-Sailor");
            Assert.Equal(new[] { "Sailor" }, SaveElements.peopleAnalysisMap["Stranger"]);
            Assert.Contains("  -  3", Labels());
            ClickCorner("Analysis-Sailor");
            Assert.Empty(SaveElements.peopleAnalysisMap["Stranger"]);
            Assert.Equal(4, SaveElements.peopleAnalysisFinalMap["Stranger"].Count);
            ClickCorner("Analysis-Sailor");
            analysis.Dismiss();

            // With every data point in, three candidates go to the compare screen.
            analysis.Show("Stranger", StrangerPoints(), 1f);
            Host.RunFrame();
            Assert.Contains("Doctor_Hands", Labels());
            ClickTexture("Analysis-Doctor");
            ClickTexture("Select");
            Assert.Contains("_IncorrectMatch", Labels());
            Assert.Empty(Called);

            ClickTexture("Analysis-Painter");
            ClickTexture("Select");
            Assert.Contains("Stranger_ClosestMatch", Labels());
            Assert.True(PosScript.GetGlobalBool("Analysis_Stranger_IsSolved"));
            Assert.Equal(new[] { "Analysis_Stranger_Solved" }, Called);
        }

        [Fact]
        public void PeopleAnalysisSpecialCaseChecksEveryYesAndNo()
        {
            StartGame();
            Scripts("Analysis_Twin_Solved");
            PosMoePeopleAnalysis.Create().Show("Twin", StrangerPoints(), 1f);
            Host.RunFrame();

            // Both points answered "match": Voice is a "No".
            var radios = AllDrawn("RadioOff");
            Click(radios[0]);
            Click(radios[2]);
            ClickTexture("Select");
            Assert.Contains("_BadChoices", Labels());
            Assert.False(PosScript.GetGlobalBool("Analysis_Twin_IsSolved"));

            Click(radios[3]);
            Assert.Equal(0, SaveElements.peopleAnalysisSpecialMap["Twin"]["Voice"]);
            ClickTexture("Select");
            Assert.True(PosScript.GetGlobalBool("Analysis_Twin_IsSolved"));
            Assert.Equal(new[] { "Analysis_Twin_Solved" }, Called);
        }

        [Fact]
        public void InsetAnalysisFindsSpotsOnHitsAndWarnsOnMisses()
        {
            StartGame();
            Scripts("Inset_Fresco_Dove");
            PosMoeInsetAnalysis.Create().Show("Fresco");
            Host.RunFrame();
            var picture = Drawn("Analysis-Fresco").Rect;

            Host.Click(picture.x + 20, picture.y + 20);
            Assert.Contains("_BadClick", Labels());

            // The spot is at (300, 200) of the picture, 60 wide, in layout pixels.
            float scale = PosUiFitter.GetXScaleFactor();
            Host.Click(picture.x + 300 * scale, picture.y + 200 * scale);
            Assert.Equal(new[] { "Dove" }, SaveElements.insetAnalysisMap["Fresco"]);
            Assert.Equal(new[] { "Inset_Fresco_Dove" }, Called);
            Assert.Contains("_InsetAnalysisComplete", Labels());

            ClickTexture("Exit");
            Assert.Null(Drawn("Analysis-Fresco"));
        }

        [Fact]
        public void InsetAnalysis2ChecksTheChoicesOnFinish()
        {
            StartGame();
            Scripts("Inset_Mosaic_Solved");
            PosMoeInsetAnalysis2.Create().Show("Mosaic");
            Host.RunFrame();

            ClickTexture("Eye");
            Host.RunFrame();
            Click(AllDrawn("RadioOff")[0]);
            ClickTexture("Finish");
            Assert.Contains("_TryAgain", Labels());
            ClickTexture("Button");

            ClickTexture("EyePicked");
            Host.RunFrame();
            Click(AllDrawn("RadioOff", "RadioOn")[1]);
            ClickTexture("Finish");
            Assert.Equal(2, SaveElements.insetChoiceMap["Mosaic"]["Tile"]);
            Assert.True(PosScript.GetGlobalBool("Analysis_Inset_Mosaic_IsSolved"));
            Assert.Equal(new[] { "Inset_Mosaic_Solved" }, Called);
        }
    }
}
