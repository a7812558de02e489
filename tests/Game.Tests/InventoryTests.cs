/*
 * Drives the game's inventory UI through a simulated host and checks which item ends up held,
 * owned and drawn. Each test starts from a new game that holds the letter and the photo. It then
 * opens a window, either by clicking it or by creating it, and compares the last frame's draw
 * calls, the held item and the list of triggered actions with expected values. The tab window, the
 * drawer and the grid window are covered, and so are the action wheel's analyze and use-item
 * entries.
 */
using System.Collections.Generic;
using System.Linq;
using Phoenix.Gameplay;
using Phoenix.Ui;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The inventory windows and the action wheel in a new game at 1280x720, holding the letter
    /// and then the photo.
    /// </summary>
    public class InventoryTests : NewGameTest
    {
        /// <summary>
        /// The letter is added before the photo, so the photo is the newer item in the lists that
        /// sort newest first.
        /// </summary>
        public InventoryTests()
        {
            PosScript.AddItem("Letter");
            PosScript.AddItem("Photo");
        }

        static InventoryItem Item(string name)
        {
            // Looks the item object up by name in the script's global context, so tests can set
            // rules on it and read its status.
            return PosScript.GlobalContext.Get<InventoryItem>(name);
        }

        /// <summary>Clicks the inventory tab at the top right and waits for the slide.</summary>
        static void ClickTab()
        {
            Host.Click(1246, 74);
            // Ten frames let the slide finish before any rect is measured.
            Host.RunFrames(10);
        }

        [Fact]
        public void TheTabListsTheOwnedItemsNewestFirstAndAClickHoldsOne()
        {
            ClickTab();
            // A smaller y is drawn higher, so the photo, added second, sits above the letter.
            Assert.True(Drawn("InventoryPhoto").Rect.y < Drawn("InventoryLetter").Rect.y);

            ClickTexture("InventoryLetter");
            Host.RunFrames(10);
            Assert.Equal("Letter", PosScript.CurrentItem);
            // Once an item is held, the photo's texture is gone from the last frame.
            Assert.DoesNotContain(Host.Screenshot, c => c.Texture == "InventoryPhoto");
            // Both rects are compared through ToString, which Unity prints with two decimals, so
            // the fractional expected values need not match every bit of the float.
            Assert.Equal(new Rect(1213.33f, 41.33f, 66.67f, 66.67f).ToString(), Drawn("InventoryLetter").Rect.ToString());
        }

        [Fact]
        public void LookAndHandModesRunTheClickedItemsActions()
        {
            // Only the letter gets a look action and a hand action, so clicks on the photo must do
            // nothing and throw nothing.
            Ui.InventoryWindow.SetItemActions(Item("Letter"), Noting("look"), Noting("hand"));
            var thrown = new List<string>();
            // Exceptions logged during the clicks are collected, which lets the test prove that an
            // item with no actions is tolerated.
            Host.Log = (message, trace, type) => { if (type == LogType.Exception) thrown.Add(message); };
            ClickTab();
            // A right click looks at an item in any mode; the photo has nothing to look at.
            foreach (var item in new[] { "InventoryPhoto", "InventoryLetter" })
                Host.Click(Drawn(item).Rect.x + 1, Drawn(item).Rect.y + 1, 1);
            // Button 1 is the right mouse button, and of the two right clicks only the letter's
            // produced a look.
            Assert.Empty(thrown);
            Assert.Equal(new[] { "look" }, Called);
            // In examine mode a left click also looks, so the letter adds a second look and the
            // photo again adds nothing.
            ClickTexture("inv_pane_examine_off");
            ClickTexture("InventoryPhoto");
            ClickTexture("InventoryLetter");
            // In inspect mode a left click runs the hand action instead.
            ClickTexture("inv_pane_inspect_off");
            ClickTexture("InventoryLetter");
            Assert.Equal(new[] { "look", "look", "hand" }, Called);
            // Neither mode makes the clicked item the held one.
            Assert.Null(PosScript.CurrentItem);
        }

        [Fact]
        public void CombineModeTurnsTheHeldAndTheClickedItemIntoTheRulesResult()
        {
            // The rule turns the photo and the letter into the data key and runs the "combined"
            // action.
            Ui.InventoryWindow.SetCombineAction(Item("Photo"), Item("Letter"), Item("DataKey"), Noting("combined"));
            // The held item is one side of the combination and the clicked item is the other.
            PosScript.CurrentItem = "Letter";
            ClickTab();
            ClickTexture("inv_pane_combine_off");
            ClickTexture("InventoryPhoto");
            Host.RunFrame();
            Assert.Equal(new[] { "combined" }, Called);
            Assert.Equal("DataKey", PosScript.CurrentItem);
            // The result replaces both inputs in the owned list, while the letter keeps the
            // EverOwned status.
            Assert.Equal(new[] { "DataKey" }, PosScript.OwnedInventoryItems);
            Assert.Equal(InventoryItemStatus.EverOwned, Item("Letter").Status);
            Assert.Contains(Host.Screenshot, c => c.Texture == "InventoryDataKey");
        }

        [Fact]
        public void EachInventoryTutorialShowsOnlyOnce()
        {
            ClickTab();
            // Opening the tab shows the holding tutorial, and entering examine mode shows the
            // examine one.
            Assert.Contains("Tutorial: Click an item to hold it.", Labels());
            ClickTexture("inv_pane_examine_off");
            Assert.Contains("Tutorial: Click an item to look at it.", Labels());
            ClickTexture("inv_pane_examine_on");
            // Examine mode is left and the tab is closed and reopened, so both states are entered
            // a second time.
            ClickTab();
            ClickTab();
            ClickTexture("inv_pane_examine_off");
            // Thirty frames leave room for a late tutorial to appear, and none may.
            Host.RunFrames(30);
            Assert.DoesNotContain(Labels(), l => l.StartsWith("Tutorial:"));
        }

        [Fact]
        public void TheDrawerWindowListsSelectsAndCombinesThroughIInventoryWindow()
        {
            ((MonoBehaviour)Ui.InventoryWindow).enabled = false;
            PosScript.AddItem("DataKey");
            // The drawer is driven only through IInventoryWindow, the same interface the tab
            // window's rules were set through.
            IInventoryWindow drawer = PosMoeInventoryWindowBackup.Create();
            drawer.SetCombineAction(Item("Photo"), Item("Letter"), Item("DataKey"), Noting("combined"));
            Host.RunFrame();
            ClickTexture("inv_pane_bottom");
            Host.RunFrames(20);
            // Newest first: the data key is on top, then the photo, then the letter.
            Assert.True(Drawn("InventoryDataKey").Rect.y < Drawn("InventoryPhoto").Rect.y && Drawn("InventoryPhoto").Rect.y < Drawn("InventoryLetter").Rect.y);
            ClickTexture("InventoryLetter");
            // Clicking an item only picks it, and the select button is what makes it held.
            ClickTexture("inv_pane_select_off");
            Assert.Equal("Letter", PosScript.CurrentItem);

            Host.RunFrames(20);
            ClickTexture("inv_pane_bottom");
            Host.RunFrames(20);
            ClickTexture("InventoryPhoto");
            // With the letter held, the picked photo and the combine button apply the photo-letter
            // rule.
            ClickTexture("inv_pane_combine_off");
            Assert.Equal(new[] { "combined" }, Called);
            Assert.Equal("DataKey", PosScript.CurrentItem);
        }

        [Fact]
        public void TheGridWindowShowsEveryOwnedItemAndItsCloseButtonHidesIt()
        {
            // One frame lets the new window set up before its layout is changed.
            var grid = PosUiInventoryWindow.Create();
            Host.RunFrame();
            grid.columnCount = 2;
            grid.rowCount = 1;
            PosScript.AddItem("DataKey");
            ((IInventoryWindow)grid).Refresh();
            Host.RunFrames(10);
            var items = Host.Screenshot.Where(c => c.Kind == "Button" && c.Texture != null && c.Texture.StartsWith("Inventory"));
            // Unlike the tab and the drawer, the grid lists oldest first, and it still draws all
            // three items in the 2x1 layout.
            Assert.Equal(new[] { "InventoryLetter", "InventoryPhoto", "InventoryDataKey" }, items.Select(c => c.Texture));

            Host.Click(917, 182);
            Host.RunFrames(10);
            // After the click, no button of any kind is drawn.
            Assert.DoesNotContain(Host.Screenshot, c => c.Kind == "Button");
        }

        [Fact]
        public void TheWheelOpensAtTheClickWithTheProposedActionAndAReleaseOnItTriggersIt()
        {
            Host.Click(640, 360);
            // The wheel opens at the point clicked just before.
            new PosScriptAw_Build().In(false);
            var analyze = new PosScriptAw_ProposeAnalyze();
            analyze.Triggered += (sender, args) => Called.Add("analyze");
            analyze.In();
            Host.RunFrame();
            // The 186.67-wide centre starts at 546.67 + 93.33 = 640 across and 266.67 + 93.33 =
            // 360 down, which is the clicked point.
            Assert.Equal(new Rect(546.67f, 266.67f, 186.67f, 186.67f).ToString(), Drawn("ActionWheelCenter").Rect.ToString());

            ClickTexture("ActionWheelAnalyzeOff");
            Assert.Equal(new[] { "analyze" }, Called);
            // Triggering an entry also hides the wheel.
            Assert.False(Ui.ActionWheel.Visible);
        }

        [Fact]
        public void TheWheelsInventoryEntryUsesTheHeldItemOrCallsCantUseItem()
        {
            // Registering the subroutine makes its calls show up in Called.
            RegisterSubroutines("Inventory_CantUseItem");
            // The first pass opens the wheel with nothing held, and the letter is held only at the
            // end of that pass, so the second pass uses it.
            for (int i = 0; i < 2; i++)
            {
                Host.Click(640, 360);
                new PosScriptAw_Build().In(false);
                Ui.ActionWheel.AddUseItem(Item("Letter"), Noting("use letter"));
                Host.RunFrame();
                ClickTexture("ActionWheelInventoryOff");
                PosScript.CurrentItem = "Letter";
            }
            Assert.Equal(new[] { "Inventory_CantUseItem", "use letter" }, Called);
        }
    }
}
