/*
 * Defines the test level's script diagram and xUnit tests that drive the PosScript globals,
 * inventory, hint book, teleport slots, save games, script nodes and clickable objects through a
 * simulated host. NewGame installs a scene builder that makes the Start level from boxes, an
 * optional test-supplied build step and a PosScript object pointing at the ScriptTestsLab diagram.
 * A click on the Switch box raises the diagram's hover event, which counts the click and then
 * calls the static SwitchFlow, so RunFlow can make any nodes run inside a real script flow. Lab
 * reads the diagram through the static Current, and SwitchFlow is static too, so each test's
 * constructor clears it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Phoenix.Gameplay;
using Phoenix.LogicManager;
using Phoenix.Script;
using UnityEngine;
using Xunit;

namespace Phoenix.Script.Generated
{
    /// <summary>
    /// The diagram of the tests' level, as the visual-script compiler would write it: variables,
    /// event nodes bound as components on the level's objects and the flows their events start.
    /// A click on the Switch counts itself through an arithmetic node, then runs the flow a test
    /// hands in.
    /// </summary>
    public class Diagram_ScriptTestsLab : Context
    {
        /// <summary>
        /// Set by the diagram's constructor, so it holds the most recently built diagram and is
        /// null until a level has started one.
        /// </summary>
        public static Diagram_ScriptTestsLab Current;
        /// <summary>
        /// Called at the end of every Switch click, after the click is counted; null means the
        /// click only counts.
        /// </summary>
        public static Action SwitchFlow;

        public Diagram_ScriptTestsLab()
        {
            Current = this;
            // The second argument marks persistence: the level-change test shows Lab_Clicks (true)
            // kept and Lab_Steps (false) reset to its default of 0 when the level is loaded again.
            Declare<int>("Lab_Clicks", true, 0);
            Declare<int>("Lab_Steps", false, 0);
            Declare<bool>("Lab_Analyzed", true, false);
            // The Out handler reads Lab_Clicks, adds one through the arithmetic node and writes
            // the sum back, so two clicks from a fresh game leave 2, as the first test checks.
            Bind<PosScriptEvent_HoverGameObject>("Switch", node => node.Out += delegate
            {
                int clicks;
                new PosScriptAct_AddInts().Add(Get<int>("Lab_Clicks"), 1, out clicks);
                Set("Lab_Clicks", clicks);
                // The null check lets tests that never set a flow still click the Switch.
                if (SwitchFlow != null)
                    SwitchFlow();
            });
            // The collider test uses this flag to tell whether a click reached the Statue's
            // analyze node.
            Bind<PosScriptEvent_AnalyzeGameObject>("Statue", node => node.Out += delegate { Set("Lab_Analyzed", true); });
            // Exit and Drawer are bound with no handler; the binding alone is what the pointer
            // test relies on to get their exit and search pointers.
            Bind<PosScriptEvent_ExitGameObject>("Exit", node => { });
            Bind<PosScriptEvent_SearchGameObject>("Drawer", node => { });
        }
    }
}

namespace Game.Tests
{
    public class ScriptTests : GameTest
    {
        /// <summary>
        /// Only valid after NewGame has built the Start level; before that it is null.
        /// </summary>
        static Context Lab { get { return Phoenix.Script.Generated.Diagram_ScriptTestsLab.Current; } }

        public ScriptTests()
        {
            // xUnit makes a new instance for each test, so this clears a flow that an earlier test
            // left in the shared static.
            Phoenix.Script.Generated.Diagram_ScriptTestsLab.SwitchFlow = null;
        }

        /// <summary>
        /// Starts a new game from the title menu. The start level holds the lab's objects (boxes
        /// in front of the camera), those build makes and the script host running the lab
        /// diagram; any other level is the player's.
        /// </summary>
        static void NewGame(Action build = null)
        {
            // The builder is installed after the title menu opens and is only used once
            // ClickNewGame asks for a level.
            OpenTitleMenu();
            Host.SceneBuilder = name =>
            {
                // Any level but Start goes to the program's own builder and gets none of the lab
                // objects.
                if (name != "Start")
                {
                    Program.BuildScene(name, "Start");
                    return;
                }
                // The MainCamera tag lets Camera.main find this camera, which OnScreen needs to
                // turn world positions into click points.
                new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();
                // The boxes sit five units along z, in front of a camera left at the origin, and
                // apart on x and y so each click hits only one of them.
                Box("Switch", new Vector3(0f, 0f, 5f));
                Box("Statue", new Vector3(-2f, 0f, 5f));
                Box("Exit", new Vector3(2f, 0f, 5f));
                Box("Drawer", new Vector3(0f, 1.5f, 5f));
                // The test's objects are made before the script object exists, so they are already
                // in the level when the diagram is set up.
                if (build != null)
                    build();
                var script = new GameObject("PosScript");
                // Unity defers Awake and OnEnable of a component added to an inactive object, so
                // the script only starts after both names below are set.
                script.SetActive(false);
                var posScript = script.AddComponent<PosScript>();
                posScript.VisualScriptName = name;
                // Matches the suffix of Diagram_ScriptTestsLab above.
                posScript.VisualScriptUuid = "ScriptTestsLab";
                script.SetActive(true);
            };
            ClickNewGame();
        }

        static GameObject Box(string name, Vector3 position)
        {
            var box = new GameObject(name);
            box.transform.position = position;
            // The collider is what lets mouse clicks and hovers hit the box.
            box.AddComponent<BoxCollider>();
            return box;
        }

        /// <summary>A GUI texture named as its object, 20 pixels square at the bottom left of the screen.</summary>
        static GameObject GuiTexture(string name)
        {
            var element = new GameObject(name);
            // With a zero scale the GUI texture's size and place come from its pixel inset alone.
            element.transform.localScale = Vector3.zero;
            var texture = element.AddComponent<GUITexture>();
            // The texture carries the object's name, which is how Textures() later finds it on the
            // screen.
            texture.texture = new Texture2D(2, 2) { name = name };
            texture.pixelInset = new Rect(0f, 0f, 20f, 20f);
            return element;
        }

        /// <summary>The object's place on the screen in GUI pixels.</summary>
        static Vector2 OnScreen(string name)
        {
            // WorldToScreenPoint counts y up from the bottom, while clicks take GUI pixels counted
            // down from the top, so y is flipped against the screen height.
            var p = Camera.main.WorldToScreenPoint(GameObject.Find(name).transform.position);
            return new Vector2(p.x, Screen.height - p.y);
        }

        static void ClickOn(string name)
        {
            var p = OnScreen(name);
            Host.Click(p.x, p.y);
        }

        static void HoverOn(string name)
        {
            var p = OnScreen(name);
            Host.MoveMouse(p.x, p.y);
            // Two frames pass after the move, so the hover has been handled before the test reads
            // labels or textures.
            Host.RunFrames(2);
        }

        /// <summary>Clicks the Switch, whose flow runs the nodes.</summary>
        static void RunFlow(Action flow)
        {
            // The flow runs inside the diagram's Switch handler, after the click has been counted,
            // so nodes execute as part of a script flow.
            Phoenix.Script.Generated.Diagram_ScriptTestsLab.SwitchFlow = flow;
            ClickOn("Switch");
        }

        static List<string> Textures()
        {
            // Lists the texture names on the simulated screen, skipping entries without a texture,
            // such as text labels.
            return Host.Screenshot.Where(c => c.Texture != null).Select(c => c.Texture).ToList();
        }

        // ---- PosScript ----

        [Fact]
        public void ClickOnAHoverNodeRunsItsFlowAndTheDiagramReachesTheGlobals()
        {
            NewGame();
            ClickOn("Switch");
            ClickOn("Switch");

            // CurrentScene is not declared by the diagram, yet the Lab context returns it, so
            // globals are reachable through it; an unknown name throws instead of giving a
            // default.
            Assert.Equal(2, Lab.Get<int>("Lab_Clicks"));
            Assert.Equal("Start", Lab.Get<string>("CurrentScene"));
            Assert.Throws<KeyNotFoundException>(() => Lab.Get<int>("Lab_Nothing"));
        }

        [Fact]
        public void GlobalsAreReadAndWrittenByTypeAndFallBackToTheDefault()
        {
            NewGame();
            // The last call writes an int under a name already holding a bool.
            PosScript.SetGlobalBool("IsMapButtonEnabled", true);
            PosScript.SetGlobalInt("Hotspot_Door_Index", 3);
            PosScript.SetGlobalFloat("Telescope_Declination", 42.5f);
            PosScript.SetGlobalString("CurrentMapScene", "Map");
            PosScript.SetGlobalInt("IsMapButtonEnabled", 0);

            // The bool survives the int write, and asking for that name as an int yields the given
            // default 7, so globals are typed per name.
            Assert.True(PosScript.GetGlobalBool("IsMapButtonEnabled"));
            Assert.Equal(3, PosScript.GetGlobalInt("Hotspot_Door_Index", 0));
            Assert.Equal(42.5f, PosScript.GetGlobalFloat("Telescope_Declination", 0f));
            Assert.Equal("Map", PosScript.GetGlobalString("CurrentMapScene", null));
            Assert.Equal(7, PosScript.GetGlobalInt("IsMapButtonEnabled", 7));
            Assert.Equal("none", PosScript.GetGlobalString("No_Such_Global", "none"));
            // PreviousCamera also gives back the caller's default in a fresh game.
            Assert.Equal("none", PosScript.GetGlobalString("PreviousCamera", "none"));
        }

        [Fact]
        public void OwnedItemsComeInTheOrderTheyWereTakenAndTheCurrentItemMustBeOwned()
        {
            NewGame();
            PosScript.AddItem("Photo");
            PosScript.AddItem("DataKey");
            PosScript.CurrentItem = "Photo";

            // Items are listed in the order they were added, and the first one gets index 0.
            Assert.Equal(new[] { "Photo", "DataKey" }, PosScript.OwnedInventoryItems);
            Assert.Equal(0, PosScript.GlobalContext.Get<InventoryItem>("Photo").Index);
            Assert.Equal("Photo", PosScript.CurrentItem);

            // Dropping the current item's status from owned clears CurrentItem and the global
            // variable behind it.
            PosScript.GlobalContext.Get<InventoryItem>("Photo").SetStatus(InventoryItemStatus.EverOwned);
            Assert.Null(PosScript.CurrentItem);
            Assert.Null(PosScript.GlobalContext.Get<string>(PosScript.CURRENT_ITEM_VARIABLE_NAME));
        }

        [Fact]
        public void EachInventoryBagKeepsItsOwnItems()
        {
            NewGame();
            PosScript.AddItem("DataKey");
            // Bag 2 starts empty while DataKey stays in bag 1.
            PosScript.SwitchInventoryBag(2);
            Assert.Empty(PosScript.OwnedInventoryItems);

            PosScript.AddItem("Letter");
            // Switching to the bag already in use with an item adds that item after those already
            // there: Letter, then Photo.
            PosScript.SwitchInventoryBag(2, new InventoryItem("Photo"));
            Assert.Equal(new[] { "Letter", "Photo" }, PosScript.OwnedInventoryItems);

            PosScript.SwitchInventoryBag(1);
            Assert.Equal(new[] { "DataKey" }, PosScript.OwnedInventoryItems);
            // Bag 1 is the one in use at the start, as switching back to it shows DataKey again.
            Assert.Equal(1, PosScript.GetCurrentInventoryBag());
        }

        [Fact]
        public void TheHintBookAddsRevealsAndRemovesPagesPerBag()
        {
            NewGame();
            // The fourth argument is the bag: both Safe pages go to bag 1 and Map to bag 2.
            PosScript.AddHintPage("Safe", 2, 0, 1, false);
            PosScript.AddHintPage("Safe", 5, 5, 1, false);
            PosScript.AddHintPage("Map", 1, 0, 2, false);
            PosScript.RevealAnswer("Safe");
            PosScript.RevealAnswer("Safe");
            PosScript.RevealAnswer("Safe");

            // The second Safe add leaves a single page, and three reveals leave two answers
            // revealed, so the reveals stop counting before three.
            Assert.Equal(2, Assert.Single(PosScript.GetHintBook()).GetTotalRevealedAnswers());
            PosScript.SwitchHintBag(2);
            Assert.Equal("Map", Assert.Single(PosScript.GetHintBook()).uuid);
            // Removing the only page in bag 2 empties the book shown for that bag.
            PosScript.RemoveHintPage("Map");
            Assert.Empty(PosScript.GetHintBook());

            PosScript.AddHintPage("Map", 1, 0, 2, false);
            // Clearing bag 2 leaves bag 1's page, and GetHintBooks still returns it while bag 2 is
            // in use.
            PosScript.ClearHintBook(2);
            Assert.Equal(new[] { "Safe" }, PosScript.GetHintBooks().Select(p => p.uuid));
        }

        [Fact]
        public void TeleportSlotsPutACharacterBackWhereItWasSaved()
        {
            NewGame(() => new GameObject("David").transform.position = new Vector3(1f, 0f, 2f));
            var david = GameObject.Find("David").transform;
            // David is saved in slot 1 at (1, 0, 2) with no rotation.
            PosScript.SaveTeleportData("David", 1);
            david.position = new Vector3(9f, 0f, 9f);
            david.rotation = Quaternion.Euler(0f, 90f, 0f);

            // Slot 3 was never saved, so loading it leaves David where he was moved.
            PosScript.LoadTeleportData("David", 3);
            Assert.Equal(new Vector3(9f, 0f, 9f), david.position);
            PosScript.LoadTeleportData("David", 1);
            Assert.Equal(new Vector3(1f, 0f, 2f), david.position);
            // Slot 1 brings back the rotation as well as the position: the 90 degree turn is
            // undone.
            Assert.Equal(0f, david.eulerAngles.y, 3);
        }

        [Fact]
        public void HoverTextFollowsTheHotspotsIndexAndShowsAtTheCursor()
        {
            NewGame(() => Box("Door", new Vector3(0f, -1.5f, 5f)).AddComponent<HoverGameObject>().HotspotKey = "Hotspot_Door");
            HoverOn("Door");
            // The hover shows the hotspot's text as a label near the cursor.
            Assert.Contains("Door", Labels());

            // The hotspot's global index picks its text: index 1 gives Locked door and index 2
            // gives Door.
            PosScript.SetGlobalInt("Hotspot_Door_Index", 1);
            Assert.Equal("Locked door", PosScript.GetHoverText("Hotspot_Door"));
            PosScript.SetGlobalInt("Hotspot_Door_Index", 2);
            Assert.Equal("Door", PosScript.GetHoverText("Hotspot_Door"));
            // An empty key gives null rather than a text.
            Assert.Null(PosScript.GetHoverText(""));

            // After the overlay is hidden, hovering the same door no longer shows its label.
            RunFlow(new PosScriptMeta_HideOverlayGUI().In);
            HoverOn("Door");
            Assert.DoesNotContain("Door", Labels());
        }

        [Fact]
        public void PersistentStateIsKeptAcrossALevelChangeAndANewGameClearsIt()
        {
            NewGame();
            ClickOn("Switch");
            // Lab_Steps is not persistent, so the value set here is lost on the way back to Start.
            Lab.Set("Lab_Steps", 5);
            PosScript.AddItem("Letter");

            // LoadLevel takes effect on the next frame, so each load is followed by RunFrame
            // before checking.
            PosUI.LoadLevel("Hall", false);
            Host.RunFrame();
            Assert.Equal("Hall", PosScript.GetGlobalString("CurrentScene", null));
            PosUI.LoadLevel("Start", false);
            Host.RunFrame();
            // The click count and the item survive Hall and back, while Lab_Steps is back to 0.
            Assert.Equal(1, Lab.Get<int>("Lab_Clicks"));
            Assert.Equal(0, Lab.Get<int>("Lab_Steps"));
            Assert.Equal(new[] { "Letter" }, PosScript.OwnedInventoryItems);

            // With the new-game flag set and true passed to LoadLevel, persistent variables and
            // the inventory start over.
            Phoenix.SaveGame.IsNewGame = true;
            PosUI.LoadLevel("Start", true);
            Host.RunFrame();
            Assert.Equal(0, Lab.Get<int>("Lab_Clicks"));
            Assert.Empty(PosScript.OwnedInventoryItems);
        }

        [Fact]
        public void ASavedGameBringsTheScriptStateBack()
        {
            NewGame();
            ClickOn("Switch");
            Lab.Set("Lab_Steps", 5);
            PosScript.AddItem("Letter");
            PosScript.CurrentItem = "Letter";
            PosScript.SetGlobalFloat("Telescope_Declination", 42.5f);
            // The game is saved while bag 2 is in use, with Letter in bag 1.
            PosScript.SwitchInventoryBag(2);
            Assert.Equal("slot", Phoenix.SaveGame.Save("slot"));

            // These changes after the save must all be undone by loading it.
            ClickOn("Switch");
            PosScript.SwitchInventoryBag(1);
            PosScript.SetGlobalFloat("Telescope_Declination", 1f);
            // Load succeeds, but the state only comes back after a frame has run and LoadData has
            // been called.
            Assert.True(Phoenix.SaveGame.Load("slot"));
            Host.RunFrame();
            Phoenix.SaveGame.LoadData();

            Assert.Equal(1, Lab.Get<int>("Lab_Clicks"));
            Assert.Equal(5, Lab.Get<int>("Lab_Steps"));
            Assert.Equal(42.5f, PosScript.GetGlobalFloat("Telescope_Declination", 0f));
            // The bag in use when saving is restored, and switching to bag 1 shows its item and
            // the current item again.
            Assert.Equal(2, PosScript.GetCurrentInventoryBag());
            PosScript.SwitchInventoryBag(1);
            Assert.Equal(new[] { "Letter" }, PosScript.OwnedInventoryItems);
            Assert.Equal("Letter", PosScript.CurrentItem);
        }

        // ---- nodes ----

        [Fact]
        public void ArithmeticNodesGiveTheirResult()
        {
            NewGame();
            var results = new List<float>();
            RunFlow(() =>
            {
                // The int results widen into the float list, so a single list holds every result.
                int i;
                float f;
                new PosScriptAct_MulInts().Multiply(6, 7, out i); results.Add(i);
                // Integer division truncates toward zero: -7 / 2 gives -3.
                new PosScriptAct_DivInts().Divide(-7, 2, out i); results.Add(i);
                // Dividing by zero gives int.MaxValue instead of throwing; the test records a
                // match as 1.
                new PosScriptAct_DivInts().Divide(1, 0, out i); results.Add(i == int.MaxValue ? 1 : 0);
                // The remainder takes the sign of the dividend: -7 mod 3 gives -1.
                new PosScriptAct_ModInts().Mod(-7, 3, out i); results.Add(i);
                new PosScriptAct_AddFloats().Add(0.5f, 0.25f, out f); results.Add(f);
                new PosScriptAct_MulFloats().Multiply(1.5f, 2f, out f); results.Add(f);
                new PosScriptAct_DivFloats().Divide(1f, 4f, out f); results.Add(f);
                // Float division by zero gives float.MaxValue, not infinity; a match records 1.
                new PosScriptAct_DivFloats().Divide(1f, 0f, out f); results.Add(f == float.MaxValue ? 1 : 0);
            });
            Assert.Equal(new[] { 42f, -3f, 1f, -1f, 0.75f, 3f, 0.25f, 1f }, results);
        }

        [Fact]
        public void GuiNodesSetTextAndSwitchElementsAndGroups()
        {
            NewGame(() =>
            {
                new GameObject("Title").AddComponent<GUIText>().text = "Hello";
                // PanelIcon is a child of Panel, so group nodes on Panel reach it.
                GuiTexture("PanelIcon").transform.parent = GuiTexture("Panel").transform;
            });
            var title = GameObject.Find("Title");
            var panel = GameObject.Find("Panel");
            string text = null;
            // Made outside the flow so its outcome can be read after the click.
            var compare = new PosScriptMeta_CompareGUITextString();
            RunFlow(() =>
            {
                new PosScriptMeta_SetGUITextString().In("Welcome", title);
                new PosScriptMeta_GetGUITextString().In(title, out text);
                // Welcome against welcome comes out False, so the comparison is case-sensitive.
                compare.In(title, "welcome");
                new PosScriptMeta_DisableGUIGroup().In(panel);
                // The title was showing, so toggling hides it, and disabling the panel group hides
                // its child icon.
                new PosScriptMeta_ToggleGUIElement().In(title);
            });
            Assert.Equal("Welcome", text);
            Assert.True(compare.False);
            Assert.DoesNotContain("Welcome", Labels());
            Assert.DoesNotContain("PanelIcon", Textures());

            var toggle = new PosScriptMeta_ToggleGUIGroup();
            RunFlow(() =>
            {
                new PosScriptMeta_EnableGUIElement().In(title);
                // Toggling the disabled group turns it back on and reports Enabled.
                toggle.In(panel);
            });
            Assert.True(toggle.Enabled);
            Assert.Contains("Welcome", Labels());
            Assert.Contains("PanelIcon", Textures());
            RunFlow(() => new PosScriptMeta_DisableGUIElement().In(title));
            Assert.DoesNotContain("Welcome", Labels());
        }

        [Fact]
        public void GameObjectNodesSwitchObjectsRenderersAndColliders()
        {
            NewGame(() =>
            {
                new GameObject("Lamp").AddComponent<MeshRenderer>();
                var bulb = Box("Bulb", Vector3.zero);
                bulb.AddComponent<MeshRenderer>();
                // Bulb is a child of Lamp, with its own renderer and a box collider.
                bulb.transform.parent = GameObject.Find("Lamp").transform;
            });
            var lamp = GameObject.Find("Lamp");
            var bulb = GameObject.Find("Bulb");
            var statue = GameObject.Find("Statue");
            RunFlow(() =>
            {
                // The bool says whether children are included: the bulb is turned off with the
                // lamp, and re-enabling only the lamp leaves it off.
                new PosScriptMeta_DisableGameObject().In(lamp, true);
                new PosScriptMeta_EnableGameObject().In(lamp, false);
                // Renderers follow the same pattern: both are turned off, then only the lamp's
                // comes back.
                new PosScriptMeta_DisableRenderer().In(lamp, true);
                new PosScriptMeta_EnableRenderer().In(lamp, false, true);
                new PosScriptMeta_DisableCollider().In(statue);
            });
            Assert.True(lamp.activeSelf && lamp.renderer.enabled);
            Assert.False(bulb.activeSelf || bulb.renderer.enabled);
            // With the Statue's collider off, the click no longer reaches its analyze node and the
            // flag stays false.
            ClickOn("Statue");
            Assert.False(Lab.Get<bool>("Lab_Analyzed"));

            RunFlow(() =>
            {
                // Re-enabling the lamp with its children makes the bulb active again.
                new PosScriptMeta_EnableGameObject().In(lamp, true);
                new PosScriptMeta_EnableRenderer().In(lamp, true, true);
                new PosScriptMeta_EnableCollider().In(statue);
            });
            Assert.True(bulb.activeSelf);
            // The bulb's renderer stays off after this enable call.
            Assert.False(bulb.renderer.enabled);
            ClickOn("Statue");
            // With the collider back on, the click reaches the analyze node and sets the flag.
            Assert.True(Lab.Get<bool>("Lab_Analyzed"));
        }

        [Fact]
        public void PositionAndRotationNodesPutAnObjectBack()
        {
            NewGame();
            var drawer = GameObject.Find("Drawer");
            // The drawer stays at its built position (0, 1.5, 5) and is turned 30 degrees, so both
            // parts of the saved pose differ from the reset below.
            drawer.transform.rotation = Quaternion.Euler(0f, 30f, 0f);
            Vector3 position = Vector3.zero, location = Vector3.zero;
            Quaternion rotation = Quaternion.identity, turn = Quaternion.identity;
            RunFlow(() =>
            {
                new PosScriptMeta_SavePosition().In(drawer, out position);
                new PosScriptMeta_SaveRotation().In(drawer, out rotation);
                // Position and rotation are saved both separately and as a pair, from the same
                // pose.
                new PosScriptMeta_SavePosRot().In(drawer, out location, out turn);
            });
            // Both ways of loading must restore the same pose: the paired node, and the position
            // and rotation nodes one after the other.
            foreach (var load in new Action[]
            {
                () => new PosScriptMeta_LoadPosRot().In(drawer, location, turn),
                () => { new PosScriptMeta_LoadPosition().In(drawer, position); new PosScriptMeta_LoadRotation().In(drawer, rotation); },
            })
            {
                // Each pass first moves and unturns the drawer, so a load that did nothing would
                // fail the checks.
                drawer.transform.position = Vector3.one;
                drawer.transform.rotation = Quaternion.identity;
                RunFlow(load);
                Assert.Equal(new Vector3(0f, 1.5f, 5f), drawer.transform.position);
                Assert.Equal(30f, drawer.transform.eulerAngles.y, 3);
            }
        }

        [Fact]
        public void ProxiesPassTheFlowOnAndRequireInputsWaitsForItsCount()
        {
            NewGame();
            // The nodes are made outside the flow so their state carries from one click to the
            // next.
            var require = new PosScriptMeta_RequireInputs();
            var far = new PosScriptMeta_QuantumProxyRight();
            var outs = new List<bool>();
            far.Out += delegate { outs.Add(true); };
            // Set directly rather than through RunFlow so the same flow serves both clicks.
            Phoenix.Script.Generated.Diagram_ScriptTestsLab.SwitchFlow = () =>
            {
                var proxy = new PosScriptMeta_Proxy();
                proxy.In();
                new PosScriptMeta_QuantumProxyLeft().In("Gate");
                far.In("Gate");
                require.In(2);
                // The first click records the far proxy's true and then false, because only one
                // input has reached the count of two; the second click adds true and true.
                outs.Add(proxy.Out && require.Out);
            };
            ClickOn("Switch");
            ClickOn("Switch");
            // Reset drops the met count, so Out is false again.
            require.Reset();

            Assert.Equal(new[] { true, false, true, true }, outs);
            Assert.False(require.Out);
        }

        [Fact]
        public void ShowTutorialsFollowsTheGameplaySetting()
        {
            NewGame();
            var check = new PosScriptMeta_TutorialCheck();
            RunFlow(check.In);
            Assert.True(check.True);
            // The node is not run again, yet its False flag follows the changed setting.
            PosPrefsManager.SetGameplayTutorials(false);
            Assert.True(check.False);
        }

        [Fact]
        public void ActionWheelNodesShowTheWheelAndItsActionRunsTheFlow()
        {
            NewGame();
            var analyze = new PosScriptAw_ProposeAnalyze();
            int triggered = 0;
            analyze.Triggered += delegate { triggered++; };
            RunFlow(() =>
            {
                // Builds the wheel and proposes two actions; the wheel's center and its inventory
                // slot, shown off, appear on screen.
                new PosScriptAw_Build().In(false);
                analyze.In();
                new PosScriptAw_ProposeDefaultUseItem().In();
            });
            Assert.Contains("ActionWheelCenter", Textures());
            Assert.Contains("ActionWheelInventoryOff", Textures());

            // Clicking the analyze action raises Triggered once and closes the wheel.
            ClickTexture("ActionWheelAnalyzeOff");
            Assert.Equal(1, triggered);
            Assert.DoesNotContain("ActionWheelCenter", Textures());
        }

        [Fact]
        public void MethodLaunchersReachThePuzzleObjects()
        {
            NewGame(() =>
            {
                // A section holds the placed pieces and the accepted entries; the second accepts
                // "1 3".
                new GameObject("Puzzlebox").AddComponent<PosMoePuzzleBox>().Section = new[]
                {
                    new PosMoePuzzleBoxArray { Slots = new List<string> { "1", "2" }, SlotsCorrect = new List<string> { "2", "1 3" } },
                };
                var bones = new GameObject("SkullBonePuzzle").AddComponent<ArrayTest>();
                bones.boneSlots = new List<string> { "1", "2", "3" };
                var wheel = new GameObject("WheelPuzzle_ResultTracker").AddComponent<PosMoeWheelPuzzle>();
                wheel.ImagesFound = new List<string>();
                wheel.ImagesAvailable = new List<string> { "Pa1", "Pb2" };
                wheel.ImagesCorrect = new List<string> { "Pb2" };
                var telescope = new GameObject("Telescope").AddComponent<PosMoeTelescopePuzzle>();
                // The telescope is given one constellation, with the declination and right
                // ascension below; the launcher tests it as location 0.
                telescope.constellations = new List<PosMoeTelescopePuzzleConstellation> { new PosMoeTelescopePuzzleConstellation { location = new Vector2(50f, 300f), radius = 5f } };
                telescope.Declination = 52f;
                telescope.RightAscension = 297f;
                // The TelescopeView camera is a child of the telescope, and the two text meshes
                // show the rotation values.
                new GameObject("TelescopeView").AddComponent<Camera>().enabled = false;
                GameObject.Find("TelescopeView").transform.parent = telescope.transform;
                new GameObject("TelescopeRotX_Text").AddComponent<TextMesh>();
                new GameObject("TelescopeRotY_Text").AddComponent<TextMesh>();
                new GameObject("TrafficLight").AddComponent<PathFromTrackTrafficLight>().lightDirection = 1;
            });
            var run = new PosScriptMeta_MoebiusMethodLauncher();
            var text = new PosScriptMeta_MoebiusMethodLauncherOutputString();
            var check = new PosScriptMeta_MoebiusMethodLauncherOutputBoolean();
            string pieces = null, bones = null, image = null;
            bool boxDone = false, imageRight = false, located = false, crossWrongWay = true, crossing = false;
            int imagesLeft = 0;
            RunFlow(() =>
            {
                // Swapping the pieces of slots 1 and 2 gives "2 1", which the check then finds
                // complete, since "1" is among the entries the second slot accepts.
                run.In("ManhattanPuzzleBoxSwapPiece", "1", "1", "2", "2");
                text.In("ManhattanPuzzleBoxSavePieces", "1", null, null, null, out pieces);
                check.In("ManhattanPuzzleBoxCheckComplete", null, null, null, null, out boxDone);
                // Swapping bones 1 and 3 of "1 2 3" leaves "3 2 1".
                run.In("ParisCatacombsSwapItemBone", "1", "3", "3", null);
                text.In("ParisCatacombsPuzzleSaveBones", null, null, null, null, out bones);
                // Asking for image 2 gives Pb2, the correct one, and the available list goes from
                // two images to one over these calls.
                text.In("QatarWheelPuzzleGetImage", "2", null, null, null, out image);
                check.In("QatarWheelPuzzleCheckImageCorrect", image, null, null, null, out imageRight);
                new PosScriptMeta_MoebiusMethodLauncherOutputInt().In("QatarWheelPuzzleGetImagesAvailableListSize", null, null, null, null, out imagesLeft);
                // The telescope gets 20 and 45; the second lands in its local y angle and the
                // first in the X text.
                run.In("ZurichTelescopeSetRotation", "Telescope", "20", "45", null);
                check.In("ZurichTelescopeVerifyLocation", "Telescope", "0", null, null, out located);
                // Light direction 1 makes crossing with 0 false, while setting crossing with True
                // raises the light's characterIsCrossing flag.
                check.In("TrafficLightCanCharacterCross", "0", null, null, null, out crossWrongWay);
                check.In("TrafficLightsetCharacterIsCrossing", "True", null, null, null, out crossing);
            });
            Assert.Equal("2 1", pieces);
            Assert.True(boxDone);
            Assert.Equal("3 2 1", bones);
            Assert.Equal("Pb2", image);
            Assert.True(imageRight);
            Assert.Equal(1, imagesLeft);
            Assert.Equal(45f, GameObject.Find("Telescope").transform.localEulerAngles.y, 3);
            Assert.Equal("20", GameObject.Find("TelescopeRotX_Text").GetComponent<TextMesh>().text);
            Assert.True(located);
            Assert.False(crossWrongWay);
            Assert.True(crossing && GameObject.Find("TrafficLight").GetComponent<PathFromTrackTrafficLight>().characterIsCrossing);
        }

        // ---- clickable objects ----

        [Fact]
        public void AHoverGameObjectCallsItsSubroutineOnAClick()
        {
            NewGame(() => Box("Door", new Vector3(0f, -1.5f, 5f)).AddComponent<HoverGameObject>().SubroutineName = "Lab_OpenDoor");
            var calls = new List<string>();
            // The subroutine is registered after the level is built and before the click that
            // calls it.
            LogicManager.InterfaceManager.AddSubroutine("Lab_OpenDoor", new DelegateAction(() => calls.Add("open")));
            ClickOn("Door");
            Assert.Equal(new[] { "open" }, calls);
        }

        [Fact]
        public void AHoverGameObjectUrlOpensItsUrl()
        {
            // The click opens the component's URL, which the test reads back from
            // Application.lastOpenedURL.
            NewGame(() => Box("Poster", new Vector3(0f, -1.5f, 5f)).AddComponent<HoverGameObjectURL>().URL = "http://example.org/");
            ClickOn("Poster");
            Assert.Equal("http://example.org/", Application.lastOpenedURL);
        }

        [Fact]
        public void TheAnalyzeNodeDrawsItsIconAndRaisesOutOnAClick()
        {
            NewGame();
            // The Statue's analyze node draws its off icon without a click, then switches to its
            // on icon and sets the flag when clicked.
            Assert.Contains("analyze_off", Textures());
            ClickOn("Statue");
            Assert.True(Lab.Get<bool>("Lab_Analyzed"));
            Assert.Contains("analyze_on", Textures());
        }

        [Fact]
        public void TheExitAndSearchNodesShowTheirPointers()
        {
            NewGame();
            // Hovering the exit node's box shows the exit pointer, and hovering the search node's
            // box shows the magnifying glass.
            HoverOn("Exit");
            Assert.Contains("PointerExit", Textures());
            HoverOn("Drawer");
            Assert.Contains("PointerMagnifyingGlass", Textures());
        }

        [Fact]
        public void TriggersCallTheirSubroutineAndPlayTheExitWhenThePlayerWalksIn()
        {
            NewGame(() =>
            {
                var zone = Box("Zone", Vector3.zero);
                // The zone is a trigger carrying both the subroutine trigger and the exit trigger.
                zone.collider.isTrigger = true;
                zone.AddComponent<SubroutineTrigger>().subroutineName = "Lab_Zone";
                var exit = zone.AddComponent<ExitTrigger>();
                exit.ExitSequence = new GameObject("ExitSequence");
                exit.ExitSequence.AddComponent<Sequence>();
                exit.boolToChange = "IsMapButtonEnabled";
                exit.setBoolTrue = true;
                Box("Cat", Vector3.zero);
                // Only David is tagged Player; the Cat is the untagged object that must not set
                // anything off.
                Box("David", Vector3.zero).tag = "Player";
            });
            int calls = 0;
            LogicManager.InterfaceManager.AddSubroutine("Lab_Zone", new DelegateAction(() => calls++));
            // An untagged object entering the zone calls nothing.
            Physics.Meet(GameObject.Find("Cat").collider, GameObject.Find("Zone").collider);
            Assert.Equal(0, calls);
            // The Player entering calls the subroutine once, sets the named global to true and
            // starts the exit sequence.
            Physics.Meet(GameObject.Find("David").collider, GameObject.Find("Zone").collider);
            Assert.Equal(1, calls);
            Assert.True(PosScript.GetGlobalBool("IsMapButtonEnabled"));
            Assert.True(GameObject.Find("ExitSequence").GetComponent<Sequence>().IsPlaying);
        }

        [Fact]
        public void AHoverButtonShowsItsHoverTextureUnderTheMouse()
        {
            NewGame(() => GuiTexture("Button").AddComponent<HoverButton>().HoverTexture = new Texture2D(2, 2) { name = "ButtonLit" });
            // The point lies near the bottom left, inside the button's 20-pixel square, so it
            // shows its hover texture; the screen center is off it and brings back its own
            // texture.
            Host.MoveMouse(10f, 710f);
            Host.RunFrames(2);
            Assert.Contains("ButtonLit", Textures());
            Host.MoveMouse(640f, 360f);
            Host.RunFrames(2);
            Assert.Contains("Button", Textures());
            Assert.DoesNotContain("ButtonLit", Textures());
        }

        [Fact]
        public void TheGlobalDiagramsSubroutinesReturnAtOnceSoThePhoneIsNotLeftWaiting()
        {
            NewGame();
            bool returned = false;
            // The named subroutine's completion callback runs before CallSubroutine returns, so
            // the caller does not wait for a later frame.
            LogicManager.InterfaceManager.CallSubroutine("Phone_Call_Amelia", new DelegateAction(() => returned = true));
            Assert.True(returned);
        }
    }
}
