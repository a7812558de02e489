/*
 * Checks saving and loading end to end. A game starts in a hand-built Start scene, its scene
 * objects, script state and custom save elements are changed, and the game is saved to the data
 * folder. It is then loaded back from the title the way the Load screen does, and each change is
 * checked. Other tests cover hint pages, every public field of PosMoeSaveElementsObject through
 * reflection, an unreadable save file, and settings stored across a host reset. They also cover
 * the shipped languages and a conversation file that must round-trip byte for byte.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Phoenix;
using Phoenix.Gameplay;
using Phoenix.LogicManager;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class SaveTests : GameTest
    {
        /// <summary>
        /// Starts a new game in the "Start" level, built as its scene file would hold it: a
        /// character, an interaction, a volume setter, a light group and a second camera, each at
        /// its scene default.
        /// </summary>
        static void StartNewGame()
        {
            // The host calls this with each level name it loads. Program.BuildScene runs for every
            // name, and only scenes other than the title add the objects below.
            Host.SceneBuilder = name =>
            {
                Program.BuildScene(name, "Start");
                if (name == Program.TitleScene)
                    return;
                new GameObject("Hero").transform.parent = new GameObject("Characters").transform;
                new GameObject("Door").transform.parent = new GameObject("Interactions").transform;
                new GameObject("Ambience").AddComponent<VolumeSetter>();
                var group = new GameObject("Hall_LightGroup");
                group.transform.parent = new GameObject("Lights").transform;
                var lamp = new GameObject("Lamp");
                lamp.transform.parent = group.transform;
                lamp.AddComponent<Light>();
                // The close-up camera starts disabled, so it only becomes Camera.main once a test
                // retags and enables it.
                new GameObject("CloseUp").AddComponent<Camera>().enabled = false;
            };
            Host.LoadLevel(Program.TitleScene);
            Host.RunFrames(2);
            // Set between the two loads, so the flag is already in place when Start loads.
            SaveGame.IsNewGame = true;
            Host.LoadLevel("Start");
            Host.RunFrames(2);
        }

        /// <summary>Back to the title, then the save loads as the Load screen loads it.</summary>
        static void LoadFromTitle(string name)
        {
            Host.LoadLevel(Program.TitleScene);
            Host.RunFrames(2);
            LogicManager.InterfaceManager.MainMenu.Load(name);
            // 90 frames let the load run to its end; the tests then expect IsLoading to be false.
            Host.RunFrames(90);
        }

        [Fact]
        public void ASavedGameIsListedAndLoadsBackWithItsSceneStateThenIsDeleted()
        {
            StartNewGame();
            // Each change differs from the scene default built above: a position, a layer, volume
            // settings, a disabled light and the main camera moved to CloseUp. Script state also
            // changes: a global bool, an item, teleport data and two save elements.
            GameObject.Find("Characters/Hero").transform.position = new Vector3(1f, 2f, 3f);
            GameObject.Find("Interactions/Door").layer = 9;
            var ambience = GameObject.Find("Ambience").GetComponent<VolumeSetter>();
            ambience.FadeMultiplier = 0.25f;
            ambience.Mute = true;
            GameObject.Find("Lights/Hall_LightGroup/Lamp").GetComponent<Light>().enabled = false;
            Camera.main.tag = "Untagged";
            GameObject.Find("CloseUp").tag = "MainCamera";
            GameObject.Find("CloseUp").GetComponent<Camera>().enabled = true;
            PosScript.SetGlobalBool("Crypto_Found_Lewis", true);
            PosScript.AddItem("Letter");
            PosScript.SaveTeleportData("Hero", 1);
            SaveElements.score = 42;
            SaveElements.contactList.Add("Contact_A");

            // Save returns the name it saved under. 0.12 makes the screenshot 12% of the screen
            // width, truncated: 153 pixels at 1280.
            Assert.Equal("001_Hall", SaveGame.Save("001_Hall"));
            SaveGame.SaveScreenshot("001_Hall", 0.12f);
            Assert.True(File.Exists(Path.Combine(DataPath, "001_Hall.sav")));
            Assert.Equal((int)(Screen.width * 0.12f), SaveGame.ScreenshotFor("001_Hall").width);
            // The listed save's custom elements are read from the file, so its score is 42 without
            // any load.
            var listed = SaveGame.SaveGames.Single();
            Assert.Equal("001_Hall", listed.name);
            Assert.Equal(42, ((PosMoeSaveElementsObject)listed.customSaveElementsObject).score);

            // These two are reset, so finding true and 42 after the load shows they came from the
            // save.
            PosScript.SetGlobalBool("Crypto_Found_Lewis", false);
            SaveElements.score = 0;
            LoadFromTitle("001_Hall");

            Assert.Equal("Start", Application.loadedLevelName);
            Assert.False(SaveGame.IsLoading);
            // The camera swap survives: CloseUp is the main camera again.
            Assert.Equal("CloseUp", Camera.main.name);
            Assert.Equal(new Vector3(1f, 2f, 3f), GameObject.Find("Characters/Hero").transform.position);
            Assert.Equal(9, GameObject.Find("Interactions/Door").layer);
            ambience = GameObject.Find("Ambience").GetComponent<VolumeSetter>();
            Assert.Equal(0.25f, ambience.FadeMultiplier);
            Assert.True(ambience.Mute);
            Assert.False(GameObject.Find("Lights/Hall_LightGroup/Lamp").GetComponent<Light>().enabled);
            Assert.True(PosScript.GetGlobalBool("Crypto_Found_Lewis"));
            Assert.Equal(new[] { "Letter" }, PosScript.OwnedInventoryItems);
            // Teleport data is checked by moving the hero to the origin and loading slot 1 back to
            // 1,2,3.
            GameObject.Find("Characters/Hero").transform.position = Vector3.zero;
            PosScript.LoadTeleportData("Hero", 1);
            Assert.Equal(new Vector3(1f, 2f, 3f), GameObject.Find("Characters/Hero").transform.position);
            Assert.Equal(42, SaveElements.score);
            Assert.Equal("Contact_A", SaveElements.contactList.Single());

            // Delete reports success, and both the list entry and the screenshot file are gone.
            Assert.True(SaveGame.Delete("001_Hall"));
            Assert.Empty(SaveGame.SaveGames);
            Assert.False(File.Exists(Path.Combine(DataPath, "001_Hall.png")));
        }

        [Fact]
        public void HintPagesComeBackWithTheirRevealedAnswersAndBags()
        {
            StartNewGame();
            PosScript.AddHintPage("Clock", 3, 0, 1, false);
            PosScript.AddHintPage("Letter", 2, 0, 2, false);
            // Clock's answer is revealed twice before the save. Letter's reveal and Clock's
            // removal happen after it, so the load must undo both.
            PosScript.RevealAnswer("Clock");
            PosScript.RevealAnswer("Clock");
            SaveGame.Save("001_Hints");
            PosScript.RevealAnswer("Letter");
            PosScript.RemoveHintPage("Clock");

            LoadFromTitle("001_Hints");

            var pages = PosScript.GetHintBooks();
            // Pages return in the order they were added: Clock with its two revealed answers, and
            // Letter with none and a bag index of 2.
            Assert.Equal(new[] { "Clock", "Letter" }, pages.Select(p => p.uuid));
            Assert.Equal(new[] { "HintPage_Clock_Answer_1", "HintPage_Clock_Answer_2" }, pages[0].GetRevealedAnswers());
            Assert.Equal(0, pages[1].GetTotalRevealedAnswers());
            Assert.Equal(2, pages[1].bagIndex);
        }

        [Fact]
        public void EveryCustomSaveElementComesBackFromTheSaveFile()
        {
            StartNewGame();
            // Every public field gets a value unlike a new game's, so any field the save drops
            // comes back different.
            var fields = typeof(PosMoeSaveElementsObject).GetFields();
            foreach (var field in fields)
                field.SetValue(SaveElements, Sample(field.FieldType));

            SaveGame.Save("001_All");

            var loaded = SaveGame.SaveGames.Single().customSaveElementsObject;
            foreach (var field in fields)
                Assert.Equal(Sample(field.FieldType), field.GetValue(loaded));
        }

        /// <summary>A value of that type unlike a new game's: collections hold one sample entry.</summary>
        static object Sample(Type type)
        {
            // Scalars get fixed values. Otherwise a type with one generic argument becomes a List
            // of it, and any other a Dictionary keyed by "key", each holding one sampled entry;
            // List<string> becomes one "sample".
            if (type == typeof(int)) return 7;
            if (type == typeof(float)) return 1.5f;
            if (type == typeof(bool)) return true;
            if (type == typeof(string)) return "sample";
            var args = type.GetGenericArguments();
            if (args.Length == 1)
            {
                var list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(args));
                list.Add(Sample(args[0]));
                return list;
            }
            var dictionary = (IDictionary)Activator.CreateInstance(typeof(Dictionary<,>).MakeGenericType(args));
            dictionary["key"] = Sample(args[1]);
            return dictionary;
        }

        [Fact]
        public void AnUnreadableSaveIsListedWithNewGameValuesAndDoesNotLoad()
        {
            StartNewGame();
            // A save file cut off inside its opening tag.
            File.WriteAllText(Path.Combine(DataPath, "002_Broken.sav"), "<saveGame chapter=\"4\"");

            // The broken file is still listed, with chapter at its new-game value 0 rather than
            // the 4 it holds. Loading it returns false, starts no load and leaves the Start level
            // in place.
            Assert.Equal(0, ((PosMoeSaveElementsObject)SaveGame.SaveGames.Single().customSaveElementsObject).chapter);
            Assert.False(SaveGame.Load("002_Broken"));
            Assert.False(SaveGame.IsLoading);
            Host.RunFrames(2);
            Assert.Equal("Start", Application.loadedLevelName);
        }

        [Fact]
        public void EverySettingIsStoredAndAppliedAtTheNextStart()
        {
            PosPrefsManager.SetGameplayEasyMode(true);
            PosPrefsManager.SetGameplayHints(false);
            PosPrefsManager.SetGameplaySubtitles(false);
            PosPrefsManager.SetGameplayTutorials(false);
            PosPrefsManager.SetFontSize(1.5f);
            PosPrefsManager.SetGameplayLanguage("fre");
            PosPrefsManager.SetAudioMaster(0.5f);
            PosPrefsManager.SetAudioMusic(0.4f);
            PosPrefsManager.SetAudioSFX(0.3f);
            PosPrefsManager.SetAudioVoices(0.2f);
            PosPrefsManager.SetDisplayAA(4);
            PosPrefsManager.SetDisplayHovertext(false);

            // The next run.
            Host.Reset();
            // Init reads the same data folder, so the stored preferences are what the new run
            // starts with.
            Host.Init(Path.Combine(RepositoryRoot, "Resources"), DataPath);
            OpenTitleMenu();

            // The stored anti-aliasing reaches QualitySettings, and the title menu comes up in
            // French.
            Assert.Equal(4, QualitySettings.antiAliasing);
            Assert.Contains("Nouvelle partie", Labels());
            Assert.True(PosPrefsManager.GetGameplayEasyMode());
            Assert.False(PosPrefsManager.GetGameplayHints());
            Assert.False(PosPrefsManager.GetGameplaySubtitles());
            Assert.False(PosPrefsManager.GetGameplayTutorials());
            Assert.Equal(1.5f, PosPrefsManager.GetFontSize());
            Assert.Equal("fre", PosPrefsManager.GetGameplayLanguage());
            // Each full volume is master times its own level: 0.5 * 0.3 = 0.15 for effects and 0.1
            // for voices. Music is also scaled by PosGuiLayers.AudioMultiplier.
            Assert.Equal(0.5f * 0.4f * PosGuiLayers.AudioMultiplier, PosPrefsManager.GetFullMusicVolume());
            Assert.Equal(0.5f * 0.3f, PosPrefsManager.GetFullSFXVolume());
            Assert.Equal(0.5f * 0.2f, PosPrefsManager.GetFullVoicesVolume());
            Assert.False(PosPrefsManager.GetDisplayHovertext());
        }

        [Fact]
        public void LanguagesComeFromTheShippedDataAndTheChosenOneTranslates()
        {
            StartAt(Program.TitleScene);
            Host.RunFrame();
            // Only eng and fre are shipped, and a key with no translation comes back as the key
            // itself.
            Assert.Equal(new[] { "eng", "fre" }, PosTranslator.GetLanguageKeys());
            Assert.Equal("Français", PosTranslator.GetLanguage("fre"));
            Assert.Equal("New Game", PosTranslator.GetValue("GUI_MainMenu_New_Game"));
            Assert.Equal("No_Such_Key", PosTranslator.GetValue("No_Such_Key"));

            PosPrefsManager.SetGameplayLanguage("fre");
            Assert.Equal("Nouvelle partie", PosTranslator.GetValue("GUI_MainMenu_New_Game"));

            // A language that is no longer shipped falls back to English.
            PosPrefsManager.SetGameplayLanguage("ger");
            Assert.Equal("eng", PosPrefsManager.GetGameplayLanguage());
            Assert.Equal("New Game", PosTranslator.GetValue("GUI_MainMenu_New_Game"));
        }

        [Fact]
        public void AConversationFileLoadsAndSavesBackUnchanged()
        {
            // Two conversations whose name order is not their uuid order; the file keeps uuid order.
            string xml = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n<conversations>\n"
                + "  <conversation uuid=\"0b6f1c9e-2a35-4d7e-9c41-5f0e8a1d2b3c\" name=\"Zoo\" />\n"
                + "  <conversation uuid=\"8e2d4f6a-1b3c-4d5e-8f7a-9b0c1d2e3f4a\" name=\"Intro\">\n"
                + "    <line uuid=\"1c7a2d8f-3b46-4e8f-8d52-6a1f9b2e3c4d\" lineID=\"Intro_1\" character=\"Hero\" emotion=\"Happy\""
                + " lipsyncweight=\"0.8\" text=\"Hello &amp; welcome.\" tags=\"greeting\" comment=\"calm\" stageDirection=\"waves\" />\n"
                + "    <line uuid=\"2d8b3e9a-4c57-4f9a-9e63-7b2a0c3f4d5e\" emotion=\"Neutral\" lipsyncweight=\"1\" />\n"
                + "  </conversation>\n</conversations>";
            string path = Path.Combine(DataPath, "Conversations.xml");
            File.WriteAllText(path, xml);

            var conversations = new Conversations();
            conversations.Load(path);
            // The loaded collection lists Intro before Zoo, though the file holds Zoo first.
            // Saving writes the file back identical, down to the escaped ampersand and the
            // attribute layout.
            Assert.Equal(new[] { "Intro", "Zoo" }, conversations.Select(c => c.Name));
            string copy = Path.Combine(DataPath, "Copy.xml");
            conversations.Save(copy);

            Assert.Equal(xml, File.ReadAllText(copy));
        }

        public override void Dispose()
        {
            base.Dispose();
            // The translator is shared by every test: back to the language of a fresh data folder.
            PosTranslator.Refresh();
        }
    }
}
