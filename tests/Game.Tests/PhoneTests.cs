/*
 * Drives the phone and the topic window of a freshly started game through simulated key presses
 * and clicks. Each test then checks what the host's screenshot draws, which registered subroutines
 * end up in Called, and what is stored in SaveElements. NewGameTest clears the hint book and
 * starts from the title before every test. It also lets a test record actions in Called and read a
 * label's vertical position. PhoneTests maps the phone skin's own pixel coordinates to screen
 * points, so every click on the phone goes through ClickPhone or OpenApp's fixed bar positions.
 */
using System.Linq;
using Phoenix.LogicManager;
using Phoenix.Ui.Moe;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Base of the phone and inventory tests: a new game started from the title menu.
    /// </summary>
    public abstract class NewGameTest : GameTest
    {
        /// <summary>
        /// The hint book is cleared before the game starts, so the tests that add hint pages begin
        /// from an empty book.
        /// </summary>
        protected NewGameTest()
        {
            PosScript.ClearHintBook();
            StartNewGameFromTitle();
        }

        /// <summary>
        /// The cast uses as, so this is null if the interface manager is some other kind; both the
        /// cellphone and the topic window are read from it.
        /// </summary>
        protected static IMoeInterfaceManager Ui { get { return LogicManager.InterfaceManager as IMoeInterfaceManager; } }

        /// <summary>An action that notes its name in Called when triggered.</summary>
        protected DelegateAction Noting(string name)
        {
            // The action's Name is the same string it records, so a test can click a topic by that
            // label and then find the same text in Called.
            return new DelegateAction(() => Called.Add(name)) { Name = name };
        }

        /// <summary>
        /// Takes the first drawn call whose text matches exactly; First throws if none is drawn,
        /// which fails the test. Comparing two results orders labels vertically, as the message and
        /// topic tests do.
        /// </summary>
        protected static float LabelY(string text)
        {
            return Host.Screenshot.First(c => c.Text == text).Rect.y;
        }
    }

    /// <summary>
    /// The phone and the topic window, driven by clicks at 1280x720 (the phone's 1620x900 skin is
    /// scaled by 2/3 and centred, so its top left is at 100,60).
    /// </summary>
    public class PhoneTests : NewGameTest
    {
        // The main screen's apps along its control bar, from the left.
        const int Keypad = 0, Contacts = 1, Messages = 2, Hints = 3, Dossier = 4, Browser = 5;

        static PosMoeCellphone Phone { get { return Ui.Cellphone as PosMoeCellphone; } }

        /// <summary>Clicks a point given in the phone skin's own pixels.</summary>
        static void ClickPhone(float x, float y)
        {
            // Scales by 2/3 and adds the skin's top left: the keypad's call button at skin point
            // 391,662 lands at about 360.7,501.3 on screen.
            Host.Click(100 + x * 2f / 3f, 60 + y * 2f / 3f);
        }

        /// <summary>Opens the phone with P and clicks an app of the main screen's control bar.</summary>
        static void OpenApp(int app)
        {
            // P is pressed only while the phone is closed, so a test can call OpenApp again on an
            // open phone, as the availability test does.
            if (!Phone.IsOpen())
                Host.PressKey(KeyCode.P);
            // These are screen coordinates, not skin ones: buttons sit 97.33 pixels apart from x
            // 348, so Contacts (1) is clicked at 445.33,520.
            Host.Click(348 + 97.33f * app, 520);
        }

        /// <summary>Dials the digits on the keypad (keys 1-9 in rows of three, 0 under 8).</summary>
        static void Dial(string digits)
        {
            foreach (char c in digits)
            {
                // '1'..'9' become 0..8 and '0' becomes 10. The column is d % 3 and the row is d /
                // 3, so '0' falls in column 1 of row 3, under '8' at column 1 of row 2.
                int d = c == '0' ? 10 : c - '1';
                ClickPhone(252 + 129.5f * (d % 3), 285 + 93 * (d / 3));
            }
        }

        [Fact]
        public void PKeyOpensThePhoneAndExitOrAClickOutsideClosesIt()
        {
            RegisterSubroutines("Phone_Exit");
            Host.PressKey(KeyCode.P);
            Host.RunFrame();
            Assert.True(Phone.IsOpen());
            // The skin fills 1620x900 times 2/3, which is 1080x600, from 100,60.
            Assert.Equal(new Rect(100, 60, 1080, 600), Drawn("Phone_Interface-Skin").Rect);

            ClickLabel("Exit");
            Assert.False(Phone.IsOpen());
            Assert.Equal(new[] { "Phone_Exit" }, Called);

            Host.PressKey(KeyCode.P);
            // 40,700 lies left of the skin's rect (x below 100) and below it (y above 660), so
            // this is the click outside.
            Host.Click(40, 700);
            Assert.False(Phone.IsOpen());
        }

        [Fact]
        public void MainScreenAppsFollowTheirAvailabilityAndShowAlertBadges()
        {
            RegisterSubroutines("Phone_ContactsUnavailable");
            // With contacts unavailable, opening the app runs the unavailable subroutine instead
            // of showing the list titled "C o n t a c t s".
            PosScript.SetGlobalBool("Phone_ContactsAvailable", false);
            OpenApp(Contacts);
            var badges = Host.Screenshot.Where(c => c.Texture == "Phone_Interface-All_CellphoneAlert").Select(c => c.Rect.x);
            // The badges' x positions, rounded to whole pixels; two alert badges are expected on
            // the bar.
            Assert.Equal(new[] { 412, 801 }, badges.Select(Mathf.RoundToInt));
            Assert.Equal(new[] { "Phone_ContactsUnavailable" }, Called);
            Assert.DoesNotContain("C o n t a c t s", Labels());

            PosScript.SetGlobalBool("Phone_ContactsAvailable", true);
            OpenApp(Contacts);
            Assert.Contains("Amelia", Labels());
            // Opening the contacts clears their alert, while the browser's alert stays set.
            Assert.False(SaveElements.contactAlert);
            Assert.True(SaveElements.browserAlert);
        }

        [Fact]
        public void TheKeypadFindsTheContactByItsNumberAndCallsIt()
        {
            RegisterSubroutines("Phone_Call_Amelia");
            OpenApp(Keypad);
            // Six digits are not yet a full number, so the call button at 391,662 runs nothing.
            Dial("555010");
            Assert.Contains("555010", Labels());
            ClickPhone(391, 662);
            Assert.Empty(Called);

            // The seventh digit completes the number. It then shows in its formatted form with the
            // contact's name, and the call button runs the call subroutine.
            Dial("0");
            Assert.Contains("555-0100", Labels());
            Assert.Contains("Amelia", Labels());
            ClickPhone(391, 662);
            Assert.Equal(new[] { "Phone_Call_Amelia" }, Called);
        }

        [Fact]
        public void ContactsAreLookedAtCalledAndTextedAndTheTextButtonOpensTheThread()
        {
            RegisterSubroutines("Phone_Look_Amelia", "Phone_Call_Amelia", "Phone_Text_Amelia");
            OpenApp(Contacts);
            // Clicks along the contact's row at skin y 305: the name, then the call and text
            // buttons further right. Each click runs its own subroutine, in click order.
            ClickPhone(215, 305);
            ClickPhone(963, 305);
            ClickPhone(1063, 305);
            Assert.Equal(new[] { "Phone_Look_Amelia", "Phone_Call_Amelia", "Phone_Text_Amelia" }, Called);
            Assert.Contains("Amelia", Labels());

            // Once the thread has a message, the same text button also opens it, showing the
            // message under the Messages title.
            Phone.NewMessage("Amelia", false, "See you at nine.", false);
            ClickPhone(1063, 305);
            Assert.Contains("See you at nine.", Labels());
            Assert.Contains("M e s s a g e s", Labels());
        }

        [Fact]
        public void NewMessagesShowInTheirThreadNewestFirst()
        {
            Phone.NewMessage("Amelia", false, "Where are you?", false);
            Phone.NewMessage("Amelia", true, "At the harbour.", false);
            // A new message sets the message alert before the phone is ever opened.
            Assert.True(SaveElements.messageAlert);

            OpenApp(Messages);
            // The thread list previews only the newest message of each thread.
            Assert.Contains("At the harbour.", Labels());
            Assert.DoesNotContain("Where are you?", Labels());
            ClickLabel("Amelia");
            // Inside the thread, the newer message has the smaller y, so it is drawn higher.
            Assert.True(LabelY("At the harbour.") < LabelY("Where are you?"));
        }

        static void AddStrangerDossier(bool byEvent)
        {
            // Adds four pages of one dossier: an abstract, a section and two data points, which
            // the folder later reports as "2/2". Marking the analysis solvable lets the last data
            // point prompt it.
            foreach (var page in new[] { "Abstract", "Section1", "DataPoint_Hands", "DataPoint_Voice" })
                PosScript.AddHintPage("Dossier_Stranger_" + page, 1, 1, 9, byEvent);
            PosScript.SetGlobalBool("Analysis_Stranger_IsSolvable", true);
        }

        [Fact]
        public void DossierFoldersComeFromTheHintBookAndItsLastDataPointPromptsTheAnalysis()
        {
            RegisterSubroutines("Analysis_Stranger_Prompt2");
            // Added by event, the pages make the prompt subroutine run on the next frame and set
            // the dossier alert.
            AddStrangerDossier(true);
            Host.RunFrame();
            Assert.Equal(new[] { "Analysis_Stranger_Prompt2" }, Called);
            Assert.True(SaveElements.dossierAlert);
            OpenApp(Dossier);
            Assert.Contains("THE STRANGER", Labels());
            ClickTexture("Phone_Interface-Dossier_Folder");
            Assert.Contains("A man seen at the harbour.", Labels());
            Assert.Contains("Appearance", Labels());
            Assert.Contains("• Paint on his hands.", Labels());
            Assert.Contains("Data points - 2/2", Labels());

            // Analyze closes the phone, and a frame later the analysis screen draws its Wireframe
            // texture.
            ClickLabel("Analyze");
            Assert.False(Phone.IsOpen());
            Host.RunFrame();
            Assert.Contains(Host.Screenshot, c => c.Texture == "Wireframe");
        }

        [Fact]
        public void BrowserListsTheUnlockedTopicsAndShowsTheChosenOne()
        {
            // Lists only topics already unlocked in a new game; viewing one records its name in
            // viewedBrowserTopics.
            OpenApp(Browser);
            Assert.Contains("Harbour Museum", Labels());
            Assert.DoesNotContain("Old Lighthouse", Labels());
            ClickLabel("Harbour Museum");
            Assert.Contains("The museum by the harbour opens at nine.", Labels());
            Assert.Contains("Harbour Museum", SaveElements.viewedBrowserTopics);
        }

        [Fact]
        public void HintsWarnFirstAndThenListTheCategoriesOfTheHintBook()
        {
            // The page is in the hint book, but the hints app first shows a warning and lists no
            // category. Clicking OK sets hintsEnabled and reveals the list.
            PosScript.AddHintPage("Hint_Harbour", 0, 0, 1, false);
            OpenApp(Hints);
            Assert.Contains("Hints may give the story away. Show them?", Labels());
            Assert.DoesNotContain("Harbour", Labels());
            ClickLabel("OK");
            Assert.True(SaveElements.hintsEnabled);
            ClickLabel("Harbour");
            Assert.Contains("The museum", Labels());
            Assert.Contains("When does the museum open?", Labels());
        }

        [Fact]
        public void TheWatcherRaisesAnAlertOnceWhenATopicUnlocks()
        {
            // The alert is cleared first, so only the watcher can set it again. Setting the
            // topic's global bool unlocks it within one frame.
            SaveElements.browserAlert = false;
            PosScript.SetGlobalBool("Phone_Browser_OldLighthouse", true);
            Host.RunFrame();
            Assert.True(SaveElements.browserAlert);
            Assert.Contains("Old Lighthouse", SaveElements.allBrowserTopics);

            // Two more frames with the bool still true leave the alert off, so the unlock raises
            // it once.
            SaveElements.browserAlert = false;
            Host.RunFrames(2);
            Assert.False(SaveElements.browserAlert);
        }

        [Fact]
        public void ADossiersTutorialShowsOnlyOnce()
        {
            // Added without event, so no prompt runs; ShowDossier opens the folder directly.
            AddStrangerDossier(false);
            Phone.ShowDossier("Stranger");
            Host.RunFrame();
            Assert.Contains("Tutorial: Every data point is in: press Analyze.", Labels());

            // Dismissing, then waiting 30 frames before and after reopening, gives any delayed
            // tutorial time to appear; it must not.
            Phone.Dismiss();
            Host.RunFrames(30);
            Phone.ShowDossier("Stranger");
            Host.RunFrames(30);
            Assert.DoesNotContain("Tutorial: Every data point is in: press Analyze.", Labels());
        }

        [Fact]
        public void TopicsListAtTheClickAndAChosenTopicRunsAndGoesUnlessKept()
        {
            // This click sets where the topic window opens. Its first topic is centred on x 400,
            // and its top is 8 skin pixels (5.33 screen pixels) below y 300.
            Host.Click(400, 300);
            var topics = Ui.TopicWindow;
            topics.ClearTopics(true);
            // Goodbye is added first, yet the test expects the harbour topic to be drawn above it.
            topics.AddAndShowTopic(Noting("Goodbye"), true, true);
            topics.AddAndShowTopic(Noting("Ask about the harbour"), false, false);
            Host.RunFrame();
            Assert.True(LabelY("Ask about the harbour") < LabelY("Goodbye"));
            var first = Host.Screenshot.First(c => c.Text == "Ask about the harbour").Rect;
            Assert.Equal(400, first.center.x, 0);
            Assert.Equal(300 + 8 * 2f / 3f, first.y, 1);

            // Choosing a topic runs its action and hides the whole list. On reopening, the chosen
            // harbour topic is gone, while Goodbye is still listed after it too has been chosen.
            ClickLabel("Ask about the harbour");
            Assert.DoesNotContain("Goodbye", Labels());
            topics.Show();
            Host.RunFrame();
            Assert.DoesNotContain("Ask about the harbour", Labels());
            ClickLabel("Goodbye");
            topics.Show();
            Host.RunFrame();
            Assert.Contains("Goodbye", Labels());
            Assert.Equal(new[] { "Ask about the harbour", "Goodbye" }, Called);
        }

        [Fact]
        public void ACentredTopicWindowClosesOnAClickOutsideOnlyWhenAllowed()
        {
            var topics = Ui.TopicWindow;
            // With no click beforehand, the window is centred on the 1280-wide screen at x 640,
            // and a click outside leaves it open.
            topics.ClearTopics(false);
            topics.AddAndShowTopic(Noting("Wait"), false, false);
            Host.RunFrame();
            Assert.Equal(640, Host.Screenshot.First(c => c.Text == "Wait").Rect.center.x, 0);
            Host.Click(100, 650);
            Assert.Contains("Wait", Labels());

            // Cleared with its third argument true, the window closes on the same outside click
            // without running the topic's action.
            topics.ClearTopics(false, 0, true);
            topics.AddAndShowTopic(Noting("Wait"), false, false);
            Host.Click(100, 650);
            Assert.DoesNotContain("Wait", Labels());
            Assert.Empty(Called);
        }
    }
}
