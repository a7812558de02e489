using System.Collections.Generic;
using Phoenix.LogicManager;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class AnalysisTests : GameTest
    {
        /// <summary>Every drawing of the textures in the last frame, in drawing order.</summary>
        static List<DrawCall> AllDrawn(params string[] textures)
        {
            var calls = new List<DrawCall>();
            // Only exact names match here, unlike Drawn, which also accepts the On/Off variants; a
            // radio that turns on therefore drops out of a RadioOff-only list, and the indexes
            // after it shift.
            foreach (var call in Host.Screenshot)
                if (System.Array.IndexOf(textures, call.Texture) >= 0)
                    calls.Add(call);
            return calls;
        }

        /// <summary>Clicks the top-left corner of a texture (the small buttons laid over an icon).</summary>
        static void ClickCorner(string texture)
        {
            var call = Drawn(texture);
            // The point is one pixel inside the top-left corner, not the middle that Click uses,
            // so it hits the small button over the icon rather than the icon itself.
            Host.Click(call.Rect.x + 1, call.Rect.y + 1);
        }

        static List<AnalysisDataPoint> StrangerPoints()
        {
            // The keys Hands and Voice are what the people tests rely on: the Doctor_Hands label
            // and the Voice answer in the special case.
            return new List<AnalysisDataPoint>
            {
                new AnalysisDataPoint { Key = "Hands", Content = "Paint on his hands." },
                new AnalysisDataPoint { Key = "Voice", Content = "A soft, low voice." },
            };
        }

        [Fact]
        public void ItemAnalysisCyclesReferencesChecksFinishAndExitsToTheDossier()
        {
            StartNewGameFromTitle();
            RegisterSubroutines("Analysis_Amulet_Solved");
            PosMoeItemAnalysis.Create().Show("Amulet");
            Host.RunFrame();

            ClickTexture("Analyze");
            Assert.Contains("TRISKELION", Labels());
            // The first reference shown (TRISKELION) is wrong: Finish shows the try-again message
            // and no Exit, and Button closes the message before the retry.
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
            // The stored 1 matches the single Right step taken from the first reference.
            Assert.Equal(1, SaveElements.itemAnalysisMap["Amulet"]["Engraving"]);
            Assert.Contains("Amulet_Solution", Labels());

            ClickTexture("Exit");
            Assert.True(((Phoenix.Ui.Moe.InterfaceManager)LogicManager.InterfaceManager).Cellphone.IsOpen());
            Assert.Null(Drawn("Layer1"));
        }

        [Fact]
        public void PeopleAnalysisHidesAndShowsCandidatesThenChecksTheSelectedMatch()
        {
            StartNewGameFromTitle();
            RegisterSubroutines("Analysis_Stranger_Solved");
            var analysis = PosMoePeopleAnalysis.Create();
            analysis.Show("Stranger", StrangerPoints(), 0.5f);
            Host.RunFrame();

            // The first click hides Sailor, and the label count reads 3. The second click shows it
            // again, and the final map holds 4, so one hide takes the count from 4 to 3.
            ClickCorner("Analysis-Sailor");
            Assert.Equal(new[] { "Sailor" }, SaveElements.peopleAnalysisMap["Stranger"]);
            Assert.Contains("  -  3", Labels());
            ClickCorner("Analysis-Sailor");
            Assert.Empty(SaveElements.peopleAnalysisMap["Stranger"]);
            Assert.Equal(4, SaveElements.peopleAnalysisFinalMap["Stranger"].Count);
            // Sailor is hidden again before Dismiss, so it stays out when the screen reopens, and
            // only three candidates reach the compare screen.
            ClickCorner("Analysis-Sailor");
            analysis.Dismiss();

            // With every data point in, three candidates go to the compare screen.
            analysis.Show("Stranger", StrangerPoints(), 1f);
            Host.RunFrame();
            Assert.Contains("Doctor_Hands", Labels());
            ClickTexture("Analysis-Doctor");
            ClickTexture("Select");
            Assert.Contains("_IncorrectMatch", Labels());
            // A wrong match must not run the solved subroutine.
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
            StartNewGameFromTitle();
            RegisterSubroutines("Analysis_Twin_Solved");
            PosMoePeopleAnalysis.Create().Show("Twin", StrangerPoints(), 1f);
            Host.RunFrame();

            // Both points answered "match": Voice is a "No".
            var radios = AllDrawn("RadioOff");
            // There are two radios per data point, in drawing order: 0 and 1 for Hands, 2 and 3
            // for Voice. The first radio of each pair is the match answer.
            Click(radios[0]);
            Click(radios[2]);
            ClickTexture("Select");
            Assert.Contains("_BadChoices", Labels());
            Assert.False(PosScript.GetGlobalBool("Analysis_Twin_IsSolved"));

            // The positions from the first frame still hold, so radios[3] picks Voice's other
            // answer, which the save records as 0.
            Click(radios[3]);
            Assert.Equal(0, SaveElements.peopleAnalysisSpecialMap["Twin"]["Voice"]);
            ClickTexture("Select");
            Assert.True(PosScript.GetGlobalBool("Analysis_Twin_IsSolved"));
            Assert.Equal(new[] { "Analysis_Twin_Solved" }, Called);
        }

        [Fact]
        public void InsetAnalysisFindsSpotsOnHitsAndWarnsOnMisses()
        {
            StartNewGameFromTitle();
            RegisterSubroutines("Inset_Fresco_Dove");
            PosMoeInsetAnalysis.Create().Show("Fresco");
            Host.RunFrame();
            var picture = Drawn("Analysis-Fresco").Rect;

            // The point 20, 20 inside the picture is off every spot, so it only warns.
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
            StartNewGameFromTitle();
            RegisterSubroutines("Inset_Mosaic_Solved");
            PosMoeInsetAnalysis2.Create().Show("Mosaic");
            Host.RunFrame();

            ClickTexture("Eye");
            // A frame must run after Eye before the radios it opens can be found in the
            // screenshot.
            Host.RunFrame();
            Click(AllDrawn("RadioOff")[0]);
            ClickTexture("Finish");
            Assert.Contains("_TryAgain", Labels());
            ClickTexture("Button");

            // After the first visit, the same button is drawn as EyePicked.
            ClickTexture("EyePicked");
            Host.RunFrame();
            // Passing both states keeps the radio already turned on in the list, so index 1 stays
            // the second radio whatever its state.
            Click(AllDrawn("RadioOff", "RadioOn")[1]);
            ClickTexture("Finish");
            Assert.Equal(2, SaveElements.insetChoiceMap["Mosaic"]["Tile"]);
            Assert.True(PosScript.GetGlobalBool("Analysis_Inset_Mosaic_IsSolved"));
            Assert.Equal(new[] { "Inset_Mosaic_Solved" }, Called);
        }
    }
}
