using Phoenix.Gameplay;
using UnityEngine;

namespace Phoenix.Ui.Moe {
    /// <summary>
    /// This game's interface manager: the Moe screens and windows, the action wheel and the phone,
    /// created once by Init on a permanent GUI layer.
    /// </summary>
    public class InterfaceManager : Phoenix.Ui.Impl.InterfaceManager, IMoeInterfaceManager {
        /// <summary>
        /// PlayerPrefs key of the number of cutscenes unlocked for the title menu's list.
        /// </summary>
        public static string cutscenesKey = "CutscenesUnlocked";

        private IMainMenu mainMenu;
        private IMenuBar menuBar;
        private ICursorManager cursorManager;
        private ICaption caption;
        private IInventoryWindow inventoryWindow;
        private ITopicWindow topicWindow;
        private IScreenFader screenFader;
        private ICustomSaveElements customSaveElements;
        private IActionWheel actionWheel;
        private ICellphone cellphone;

        public override void Init() {
            base.Init();
            actionWheel = PosMoeActionWheel.Create();
            cellphone = PosMoeCellphone.Create();
        }

        protected override void CreateMainMenu() { mainMenu = PosMoeMainMenu.Create(); }
        protected override void CreateMenuBar() { menuBar = PosMoeMenuBar.Create(); }
        protected override void CreateCursorManager() { cursorManager = PosMoeCursorManager.Create(); }
        protected override void CreateCaption() { caption = PosMoeCaption.Create(); }
        protected override void CreateInventoryWindow() { inventoryWindow = PosMoeInventoryWindow.Create(); }
        protected override void CreateTopicWindow() { topicWindow = PosUiTopicWindow.Create(); }
        protected override void CreateScreenFader() { screenFader = PosUiScreenFader.Create(); }
        protected override void CreateCustomSaveElements() { customSaveElements = PosMoeSaveElements.Create(); }

        public override IMainMenu MainMenu { get { return mainMenu; } }
        public override IMenuBar MenuBar { get { return menuBar; } }
        public override ICursorManager CursorManager { get { return cursorManager; } }
        public override ICaption Caption { get { return caption; } }
        public override IInventoryWindow InventoryWindow { get { return inventoryWindow; } }
        public override ITopicWindow TopicWindow { get { return topicWindow; } }
        public override IScreenFader ScreenFader { get { return screenFader; } }
        public override ICustomSaveElements CustomSaveElements { get { return customSaveElements; } }
        public IActionWheel ActionWheel { get { return actionWheel; } }
        public ICellphone Cellphone { get { return cellphone; } }

        /// <summary>
        /// A new hint page goes to the phone, which raises its alerts and dossier prompts.
        /// </summary>
        public override void NotifyOnNewHint(HintPage hintPage) {
            (cellphone as PosMoeCellphone).CheckDossier(hintPage, true);
        }
    }
}
