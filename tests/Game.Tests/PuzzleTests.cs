/*
 * Drives the game's puzzle screens and puzzle components. The code-breaking window and three
 * computer screens are clicked through as a player would. Scene puzzles are built from bare
 * GameObjects and worked either through the script method launchers or through their own methods.
 * Each test starts a new game, registers the subroutines it expects, and checks Called, global
 * bools and SaveElements after each step. The array puzzles find pieces and slot markers by name;
 * Place creates those at known x positions, so a piece's move to a slot can be read off its x.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class PuzzleTests : GameTest
    {
        /// <summary>Clicks a letter of the code-breaking alphabet (the largest label with that text).</summary>
        static void ClickLetter(char letter)
        {
            // Alphabet letters share their text with other labels, such as the keyword buttons A
            // and B, so the tallest match is taken. On a tie the earlier call is kept.
            DrawCall found = null;
            foreach (var call in Host.Screenshot)
                if (call.Text == letter.ToString() && (found == null || call.Rect.height > found.Rect.height))
                    found = call;
            Click(found);
        }

        /// <summary>
        /// Builds a launcher and gets its result back through the out parameter; unused arguments
        /// are passed as empty strings.
        /// </summary>
        static string OutputString(string method, string arg1, string arg2 = "", string arg3 = "", string arg4 = "")
        {
            string output;
            new PosScriptMeta_MoebiusMethodLauncherOutputString().In(method, arg1, arg2, arg3, arg4, out output);
            return output;
        }

        static bool OutputBoolean(string method, string arg1 = "", string arg2 = "")
        {
            bool output;
            // Only two arguments are used here; the last two are always empty.
            new PosScriptMeta_MoebiusMethodLauncherOutputBoolean().In(method, arg1, arg2, "", "", out output);
            return output;
        }

        static void Launch(string method, string arg1, string arg2 = "", string arg3 = "", string arg4 = "")
        {
            new PosScriptMeta_MoebiusMethodLauncher().In(method, arg1, arg2, arg3, arg4);
        }

        /// <summary>Scene objects named prefix + 1 .. count, the n-th at (n, 0, 0).</summary>
        static void Place(string prefix, int count)
        {
            // For example, Place("PuzzleboxPiece1", 3) makes PuzzleboxPiece11, PuzzleboxPiece12
            // and PuzzleboxPiece13 at x 1, 2 and 3.
            for (int n = 1; n <= count; n++)
                new GameObject(prefix + n).transform.position = new Vector3(n, 0f, 0f);
        }

        [Fact]
        public void CodeBreakingTakesCipherKeywordAndLettersThroughBothPhases()
        {
            StartNewGameFromTitle();
            RegisterSubroutines("Crypto_Letter_Bad", "Crypto_Letter_Phase1", "Crypto_Letter_Phase2Start", "Crypto_Letter_Phase2", "Crypto_Letter_OnExit");
            var cryptology = PosMoeCryptology.Create();
            cryptology.Show("Letter");
            Host.RunFrame();

            // "HI" shifted back by the keyword B reads "FG"; the keyword A makes it "GH".
            ClickLabel("Cipher_Caesar");
            // Keyword A followed by G and H gives a wrong answer: the bad subroutine runs and A is
            // recorded as eliminated.
            ClickLabel("A");
            ClickLetter('G');
            ClickLetter('H');
            Assert.Equal(new[] { "Crypto_Letter_Bad" }, Called);
            Assert.Equal(new[] { "A" }, SaveElements.eliminatedKeywords);
            // The stored answer still reads GH after the erase click.
            ClickLabel("_EraseLast");
            Assert.Equal("GH", SaveElements.currentCryptoAnswer);

            // Choosing keyword B starts a new answer: H, then G, then erasing the last letter
            // leaves H.
            ClickLabel("B");
            ClickLetter('H');
            ClickLetter('G');
            ClickLabel("_EraseLast");
            Assert.Equal("H", SaveElements.currentCryptoAnswer);
            // Completing HI runs phase one's subroutine and then phase two's start subroutine. It
            // also switches to phase two and empties the answer for the next input.
            ClickLetter('I');
            Assert.Equal(new[] { "Crypto_Letter_Bad", "Crypto_Letter_Phase1", "Crypto_Letter_Phase2Start" }, Called);
            Assert.True(SaveElements.cryptoIsPhaseTwo);
            Assert.Equal(string.Empty, SaveElements.currentCryptoAnswer);

            // Phase two: "GO" is answered encrypted, "EM", once the script allows input.
            ClickLetter('E');
            Assert.Equal(string.Empty, SaveElements.currentCryptoAnswer);
            PosScript.SetGlobalBool("Crypto_Letter_PhaseTwoReady", true);
            ClickLetter('E');
            ClickLetter('M');
            Assert.True(SaveElements.cryptoIsSolved);
            Assert.Equal("Crypto_Letter_Phase2", Called[Called.Count - 1]);

            // Leaving runs the exit subroutine. Showing the screen again resumes in phase two: it
            // reruns the start subroutine and keeps both the answer EM and phase one's text HI.
            ClickLabel("_Exit");
            Assert.Equal("Crypto_Letter_OnExit", Called[Called.Count - 1]);
            cryptology.Show("Letter");
            Host.RunFrame();
            Assert.Equal("Crypto_Letter_Phase2Start", Called[Called.Count - 1]);
            Assert.Equal("EM", SaveElements.currentCryptoAnswer);
            Assert.Contains("HI", Labels());
        }

        [Fact]
        public void BiblioComputerAsksThePasswordThenListsBooksAndArticles()
        {
            StartNewGameFromTitle();
            RegisterSubroutines("BiblioPC_NeedToRequestInfo", "BiblioPC_NeedPassword", "BiblioPC_CorrectPassword", "BiblioPC_RequestMontFroi",
                "BiblioPC_CarolineArticle1", "BiblioPC_CarolineArticle2", "BiblioPC_Dismiss");
            // Showing the screen runs the first subroutine at once.
            PosMoeBiblioPC.Create().Show();
            Host.RunFrame();
            Assert.Equal(new[] { "BiblioPC_NeedToRequestInfo" }, Called);

            // Archives marks the password as wanted. Until the password is obtained, the password
            // window only runs the need-password subroutine.
            ClickTexture("Biblio_Archives");
            Assert.True(PosScript.GetGlobalBool("Paris_Bibliotheque_PasswordDesired"));
            ClickTexture("Biblio_Password_Window");
            Assert.Equal("BiblioPC_NeedPassword", Called[Called.Count - 1]);

            PosScript.SetGlobalBool("Paris_Bibliotheque_PasswordObtained", true);
            ClickTexture("Biblio_Password_Window");
            // Of the two offered passwords, the first is rejected with PasswordIncorrect and the
            // second runs the correct-password subroutine.
            ClickLabel("Password1");
            Assert.Contains("PasswordIncorrect", Labels());
            ClickTexture("Biblio_Password_Window");
            ClickLabel("Password2");
            Assert.Equal("BiblioPC_CorrectPassword", Called[Called.Count - 1]);
            // 61 frames pass before the search window is used.
            Host.RunFrames(61);

            var archives = Drawn("Biblio_Search_Window").Rect;
            // The offset 100,400 is in the search window's own pixels, scaled on both axes by the
            // fitter's x factor.
            float scale = PosUiFitter.GetXScaleFactor();
            Host.Click(archives.x + 100 * scale, archives.y + 400 * scale);
            // Requesting the book sets its global bool, runs its subroutine and shows
            // SeeLibrarian.
            ClickLabel("Mont Froi");
            Assert.True(PosScript.GetGlobalBool("Paris_Bibliotheque_MontFroiBookRequested"));
            Assert.Equal("BiblioPC_RequestMontFroi", Called[Called.Count - 1]);
            Assert.Contains("SeeLibrarian", Labels());

            // With the info requested and one frame run, the article entry is clicked. Each
            // article read sets its own global bool, and the right arrow moves to the second
            // article and its subroutine.
            PosScript.SetGlobalBool("Paris_Bibliotheque_CarolineInfoRequested", true);
            Host.RunFrame();
            ClickTexture("Biblio_Caroline");
            Assert.True(PosScript.GetGlobalBool("Paris_Bibliotheque_EngagementArticleRead"));
            ClickTexture("Biblio_ArrowRight");
            Assert.True(PosScript.GetGlobalBool("Paris_Bibliotheque_DivorceArticleRead"));
            Assert.NotNull(Drawn("Biblio_Caroline_Article2"));
            Assert.Equal("BiblioPC_CarolineArticle2", Called[Called.Count - 1]);

            // Exit runs the dismiss subroutine and removes the background.
            ClickTexture("Biblio_Exit");
            Assert.Equal("BiblioPC_Dismiss", Called[Called.Count - 1]);
            Assert.Null(Drawn("Biblio_BG"));
        }

        [Fact]
        public void MarkhamComputerOpensTheMailOnTheKeypadPin()
        {
            StartNewGameFromTitle();
            RegisterSubroutines("MarkhamPC_Keypad", "MarkhamPC_CorrectPin", "MarkhamPC_Inbox", "MarkhamPC_Outbox", "MarkhamPC_Exit");
            PosMoeMarkhamPC.Create().Show();
            Host.RunFrame();

            // Before the pin is entered, the mail icon opens the keypad.
            ClickTexture("MailIcon");
            Assert.Equal(new[] { "MarkhamPC_Keypad" }, Called);
            // Enters the pin one digit label at a time; once it is accepted, the keypad window is
            // gone.
            foreach (var digit in "91470")
                ClickLabel(digit.ToString());
            Assert.Equal("MarkhamPC_CorrectPin", Called[Called.Count - 1]);
            Assert.Null(Drawn("KeypadWindow"));

            // With the pin accepted, the same icon opens the inbox, and Sent switches to the
            // outbox.
            ClickTexture("MailIcon");
            Assert.Equal("MarkhamPC_Inbox", Called[Called.Count - 1]);
            Assert.Contains("Inbox_Subject", Labels());
            ClickLabel("Sent");
            Assert.Equal("MarkhamPC_Outbox", Called[Called.Count - 1]);
            Assert.Contains("Outbox_Subject", Labels());

            // Exit runs its subroutine and takes the background away.
            ClickTexture("ExitIcon");
            Assert.Equal("MarkhamPC_Exit", Called[Called.Count - 1]);
            Assert.Null(Drawn("BG"));
        }

        [Fact]
        public void ReichartComputerOffersPasswordsThenTheUsbKeyAndTheMole()
        {
            StartNewGameFromTitle();
            RegisterSubroutines("ReichartPC_Opened", "ReichartPC_NeedPassword", "ReichartPC_GotPassword", "ReichartPC_ViewedEmployees", "ReichartPC_ViewedMole");
            PosMoeReichartPC.Create().Show();
            Host.RunFrame();

            // Before the chapter's cryptology bool is set, five candidate passwords are offered
            // and KVNER is not. Choosing one of them runs the need-password subroutine and shows
            // PasswordIncorrect.
            ClickTexture("PasswordWindow");
            var labels = Labels();
            foreach (var wrong in new[] { "AMBLE", "FITAS", "NYCNY", "PLOSK", "RCHRT" })
                Assert.Contains(wrong, labels);
            Assert.DoesNotContain("KVNER", labels);
            ClickLabel("PLOSK");
            Assert.Equal("ReichartPC_NeedPassword", Called[Called.Count - 1]);
            Assert.Contains("PasswordIncorrect", Labels());

            // Once the bool is set, KVNER is offered and accepted; 31 frames later the password
            // window is gone.
            PosScript.SetGlobalBool("Ch6_CryptologyPuzzleSolved", true);
            ClickTexture("PasswordWindow");
            ClickLabel("KVNER");
            Assert.Equal("ReichartPC_GotPassword", Called[Called.Count - 1]);
            Host.RunFrames(31);
            Assert.Null(Drawn("PasswordWindow"));

            // With the data key bool set and a frame run, the USB icon leads to the folder and
            // then the file. Each of those runs its viewed subroutine.
            PosScript.SetGlobalBool("Ch6_DataKeyPluggedIn", true);
            Host.RunFrame();
            ClickTexture("USBIcon");
            ClickTexture("FolderIcon");
            Assert.Equal("ReichartPC_ViewedEmployees", Called[Called.Count - 1]);
            ClickTexture("FileIcon");
            Assert.Equal("ReichartPC_ViewedMole", Called[Called.Count - 1]);
            Assert.Contains("MoleContent", Labels());

            // The point 1284,35 in the mole window's own pixels, scaled by the fitter; after this
            // click the USB window is drawn.
            var mole = Drawn("MoleWindow").Rect;
            float scale = PosUiFitter.GetXScaleFactor();
            Host.Click(mole.x + 1284 * scale, mole.y + 35 * scale);
            Assert.NotNull(Drawn("USBWindow"));
            ClickTexture("ExitIcon");
            Assert.Null(Drawn("BG"));
        }

        [Fact]
        public void TelescopeArrowsMoveTheStoredAnglesAndVerifyTheLocation()
        {
            StartNewGameFromTitle();
            // A Camera on a child named View is set up before the puzzle component is added to its
            // parent.
            var telescope = new GameObject("Telescope");
            var view = new GameObject("View");
            view.AddComponent<Camera>();
            view.transform.parent = telescope.transform;
            var puzzle = telescope.AddComponent<PosMoeTelescopePuzzle>();
            // One constellation at 50,325 with radius 1. Two frames later the puzzle shows
            // 21:40:00, and verifying the location with "0" passes.
            puzzle.constellations = new List<PosMoeTelescopePuzzleConstellation>
            {
                new PosMoeTelescopePuzzleConstellation { name = "Swan", location = new Vector2(50f, 325f), radius = 1f },
            };
            Host.RunFrames(2);
            Assert.Contains("21:40:00", Labels());
            Assert.True(OutputBoolean("ZurichTelescopeVerifyLocation", "Telescope", "0"));

            // Holding the mouse on the down arrow for 40 frames moves the stored declination into
            // 20..49. It is shown as two-digit degrees with minutes in tens.
            var down = Drawn("Telescope_ArrowDown").Rect;
            Host.MoveMouse(down.center.x, down.center.y);
            Host.MouseDown(0);
            Host.RunFrames(40);
            Host.MouseUp(0);
            Host.RunFrame();
            float declination = PosScript.GetGlobalFloat("Telescope_Declination", 0f);
            Assert.InRange(declination, 20f, 49f);
            Assert.Contains(Labels(), label => System.Text.RegularExpressions.Regex.IsMatch(label, "^\\d\\d° \\d0' 00\"$"));
            // The tilt is the negative declination wrapped into 0..360, so a declination of 30
            // gives an x angle of 330. The moved angles no longer verify.
            Assert.Equal(360f - declination, telescope.transform.localEulerAngles.x, 2);
            Assert.False(OutputBoolean("ZurichTelescopeVerifyLocation", "Telescope", "0"));

            // Holding the right arrow for 40 frames raises the right ascension above 326.
            var right = Drawn("Telescope_ArrowRight").Rect;
            Host.MoveMouse(right.center.x, right.center.y);
            Host.MouseDown(0);
            Host.RunFrames(40);
            Host.MouseUp(0);
            Host.RunFrame();
            Assert.True(PosScript.GetGlobalFloat("Telescope_RightAscension", 0f) > 326f);
        }

        [Fact]
        public void PuzzleBoxLoadsSwapsSavesAndChecksItsPieces()
        {
            StartNewGameFromTitle();
            var box = new GameObject("Puzzlebox").AddComponent<PosMoePuzzleBox>();
            // One section of three empty slots; the third slot's correct entry is "3 4".
            box.Section = new[] { new PosMoePuzzleBoxArray { Slots = new List<string> { "", "", "" }, SlotsCorrect = new List<string> { "1", "2", "3 4" } } };
            Place("PuzzleboxPiece1", 3);
            Place("PuzzleBox:mount_BoxPiece1", 3);

            // Loading "2 1 3" into section 1 puts piece 2 at slot 1's mount (x 1) and piece 1 at
            // slot 2's mount (x 2), so the check fails.
            Launch("ManhattanPuzzleBoxLoadPieces", "1", "2 1 3");
            Assert.Equal(new Vector3(1f, 0f, 0f), GameObject.Find("PuzzleboxPiece12").transform.position);
            Assert.Equal(new Vector3(2f, 0f, 0f), GameObject.Find("PuzzleboxPiece11").transform.position);
            Assert.False(OutputBoolean("ManhattanPuzzleBoxCheckComplete"));

            // After the swap, slot 2 holds piece 2 and the section saves as "1 2 3". That passes
            // the check with "3 4" as the third slot's correct entry.
            Launch("ManhattanPuzzleBoxSwapPiece", "1", "1", "1", "2");
            Assert.Equal("2", OutputString("ManhattanPuzzleBoxGetPiece", "1", "2"));
            Assert.Equal("1 2 3", OutputString("ManhattanPuzzleBoxSavePieces", "1"));
            Assert.True(OutputBoolean("ManhattanPuzzleBoxCheckComplete"));
        }

        [Fact]
        public void DragPuzzleIsSolvedOnlyWithinTheAllowedError()
        {
            StartNewGameFromTitle();
            RegisterSubroutines("Drawer_Solved");
            var puzzle = new GameObject("Drawer").AddComponent<PosMoeMoveObjectPuzzle>();
            // The drag area spans 0..10 on x and y; the goal is 5,5 with an allowed error of 0.5.
            puzzle.lowerRightPoint = new Vector3(10f, 0f, 0f);
            puzzle.upperLeftPoint = new Vector3(0f, 10f, 0f);
            puzzle.finalPosition = new Vector3(5f, 5f, 0f);
            puzzle.allowableError = 0.5f;
            puzzle.SolvedSubroutineName = "Drawer_Solved";
            Host.RunFrame();

            // A drag across 40% of the screen moves the object along 40% of each edge.
            Host.MoveMouse(100f, 600f);
            Host.MouseDown(0);
            Host.RunFrame();
            // From 100,600 to 612,312 is 512 of 1280 pixels across and 288 of 720 up. The object
            // reaches 4,4, about 1.41 from the goal, so nothing runs.
            Host.MoveMouse(612f, 312f);
            Host.RunFrame();
            Host.MouseUp(0);
            Host.RunFrame();
            Assert.Equal(4f, puzzle.transform.position.x, 3);
            Assert.Equal(4f, puzzle.transform.position.y, 3);
            Assert.Empty(Called);

            // The second drag starts where the mouse rests, at 612,312. Moving 128 and 72 pixels
            // is 10% each way, adding 1 per axis to reach 5,5, within the error, so the solved
            // subroutine runs.
            Host.MouseDown(0);
            Host.RunFrame();
            Host.MoveMouse(740f, 240f);
            Host.RunFrame();
            Host.MouseUp(0);
            Host.RunFrame();
            Assert.Equal(new[] { "Drawer_Solved" }, Called);
        }

        [Fact]
        public void SkullAndBoneArrayLoadsSwapsSavesAndChecks()
        {
            StartNewGameFromTitle();
            // The component gets 14 skull slots and 3 bone slots. Their correct entries come from
            // its own correctCombinationSkulls1 and a fixed "1 2 3".
            var puzzle = new GameObject("SkullBonePuzzle").AddComponent<ArrayTest>();
            puzzle.skullSlots = new List<string>(new string[14]);
            puzzle.boneSlots = new List<string>(new string[3]);
            puzzle.skullSlotsCorrect = new List<string>(puzzle.correctCombinationSkulls1.Split(' '));
            puzzle.boneSlotsCorrect = new List<string> { "1", "2", "3" };
            Place("GeoAnim_Skull", 14);
            Place("ItemMarker_SkullSlot", 14);
            Place("GeoAnim_Bone", 3);
            Place("ItemMarker_BoneSlot", 3);

            // The first listed skull, 9, and the first listed bone, 2, both go to their slot 1
            // marker at x 1.
            Launch("ParisCatacombsLoadArray", "9 13 7 10 11 8 2 14 12 6 3 1 4 5", "2 1 3");
            Assert.Equal(new Vector3(1f, 0f, 0f), GameObject.Find("GeoAnim_Skull9").transform.position);
            Assert.Equal(new Vector3(1f, 0f, 0f), GameObject.Find("GeoAnim_Bone2").transform.position);
            Assert.False(OutputBoolean("ParisCatacombsPuzzleCheckComplete"));

            // Each swap exchanges the first two entries: the skulls then save as "13 9 ..." and
            // the bones as "1 2 3", and the check passes.
            Launch("ParisCatacombsSwapItemSkull", "1", "13", "2", "");
            Launch("ParisCatacombsSwapItemBone", "1", "1", "2", "");
            Assert.Equal("13 9 7 10 11 8 2 14 12 6 3 1 4 5", OutputString("ParisCatacombsPuzzleSaveSkulls", ""));
            Assert.Equal("1 2 3", OutputString("ParisCatacombsPuzzleSaveBones", ""));
            Assert.True(OutputBoolean("ParisCatacombsPuzzleCheckComplete"));
        }

        [Fact]
        public void BookArrayLoadsUpdatesSavesAndChecks()
        {
            StartNewGameFromTitle();
            // Seven book slots; the correct order is the component's own correctCombinationBooks1.
            var shelf = new GameObject("Bookshelf").AddComponent<BooksnakeArray>();
            shelf.bookSlots = new List<string>(new string[7]);
            shelf.bookSlotsCorrect = new List<string>(shelf.correctCombinationBooks1.Split(' '));
            Place("GeoAnim_Book_0", 7);
            Place("ItemMarker_Book_0", 7);

            // After loading the component's own saveOutputBooks, GeoAnim_Book_04 is at x 4 and the
            // check fails.
            shelf.LoadArray(shelf.saveOutputBooks);
            Assert.Equal(new Vector3(4f, 0f, 0f), GameObject.Find("GeoAnim_Book_04").transform.position);
            Assert.False(shelf.puzzleCheckCorrect());

            var order = shelf.correctCombinationBooks1.Split(' ');
            // Putting each entry of the correct order into its slot makes the save string equal
            // that order and passes the check.
            for (int slot = 0; slot < order.Length; slot++)
                shelf.UpdateBooks(slot, order[slot]);
            Assert.Equal(shelf.correctCombinationBooks1, shelf.SaveBooks());
            Assert.True(shelf.puzzleCheckCorrect());
        }
    }
}
