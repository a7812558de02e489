// Stands for the output of the visual-script compiler (not in the repository): the global
// variables, in their plainest working form. It declares the globals the code names literally and
// a small set of inventory items; the variables the game's data needs are added here.
using Phoenix.Gameplay;

namespace Phoenix.Script.Generated
{
	public class GlobalVariableContext : Phoenix.Script.Context
	{
		public GlobalVariableContext()
		{
			// Scenes and inventory.
			Declare<string>(PosScript.CURRENT_ITEM_VARIABLE_NAME, true, null);
			Declare<string>("CurrentScene", true, null);
			Declare<string>("PreviousScene", true, null);
			Declare<string>("CurrentMapScene", true, null);
			Declare<string>("PreviousCamera", true, null);

			// Arguments the diagrams hand to the sequence events; not saved.
			for (int i = 1; i <= 15; i++)
			{
				Declare<string>("EventArg" + i, false, null);
			}
			Declare<string>("TextArgument", false, null);
			Declare<string>("AutoWalkMarker", false, null);
			Declare<bool>("ColorChangeGradual", false, false);

			// Story state.
			Declare<string>("FlirtLevelString", true, null);
			Declare<string>("FlirtLevelPreviousString", true, null);
			Declare<bool>("Global_PlayingAsDavid", true, false);
			Declare<bool>("IsMapButtonEnabled", true, false);
			Declare<bool>("Ch6_CryptologyPuzzleSolved", true, false);
			Declare<bool>("Ch6_DataKeyPluggedIn", true, false);
			Declare<bool>("Crypto_Found_Lewis", true, false);
			Declare<bool>("Paris_Bibliotheque_CallOffArticleRead", true, false);
			Declare<bool>("Paris_Bibliotheque_CarolineInfoRequested", true, false);
			Declare<bool>("Paris_Bibliotheque_DivorceArticleRead", true, false);
			Declare<bool>("Paris_Bibliotheque_EngagementArticleRead", true, false);
			Declare<bool>("Paris_Bibliotheque_MontFroiBookCantBeRequested", true, false);
			Declare<bool>("Paris_Bibliotheque_MontFroiBookRequested", true, false);
			Declare<bool>("Paris_Bibliotheque_MontFroiPageCollected", true, false);
			Declare<bool>("Paris_Bibliotheque_PasswordDesired", true, false);
			Declare<bool>("Paris_Bibliotheque_PasswordObtained", true, false);
			Declare<bool>("Paris_Bibliotheque_StArmandBookCantBeRequested", true, false);
			Declare<bool>("Paris_Bibliotheque_StArmandBookRequested", true, false);
			Declare<bool>("VideoScene_PlayEndGame", true, false);
			Declare<bool>("VideoScene_ReturnToMenu", true, false);
			Declare<bool>("VideoScene_PlayCh1Intro", true, false);
			Declare<bool>("VideoScene_PlayCh1Ending", true, false);
			Declare<bool>("VideoScene_PlayCh2Intro", true, false);
			Declare<bool>("VideoScene_PlayCh2Ending", true, false);
			Declare<bool>("VideoScene_PlayCh3MeetMarkham", true, false);
			Declare<bool>("VideoScene_PlayCh3PanicAttack", true, false);
			Declare<bool>("VideoScene_PlayCh3Ending", true, false);
			Declare<bool>("VideoScene_PlayCh4Ending", true, false);
			Declare<bool>("VideoScene_PlayCh5Mid", true, false);
			Declare<bool>("VideoScene_PlayCh5Ending", true, false);
			Declare<bool>("VideoScene_PlayCh7MalachiSearchesPart1", true, false);
			Declare<bool>("VideoScene_PlayCh7MalachiSearchesPart2", true, false);
			Declare<bool>("VideoScene_PlayCh7NearDrowning", true, false);
			Declare<bool>("VideoScene_PlayCh7Epilogue", true, false);
			Declare<float>("Telescope_Declination", true, 50f);
			Declare<float>("Telescope_RightAscension", true, 325f);

			// Analysis screens, code breaking and puzzles of the shipped data.
			Declare<bool>("Analysis_Amulet_IsSolved", true, false);
			Declare<bool>("Analysis_Stranger_IsSolvable", true, false);
			Declare<bool>("Analysis_Stranger_IsSolved", true, false);
			Declare<bool>("Analysis_Twin_IsSolved", true, false);
			Declare<bool>("Analysis_Inset_Mosaic_IsSolved", true, false);
			Declare<bool>("Crypto_Letter_PhaseTwoReady", true, false);

			// The hover text index of a hotspot (PosScript.GetHoverText reads <key>_Index).
			Declare<int>("Hotspot_Door_Index", true, 0);

			// The phone's shipped data: an app's availability and a browser topic unlocked later.
			Declare<bool>("Phone_ContactsAvailable", true, true);
			Declare<bool>("Phone_Browser_OldLighthouse", true, false);

			// Inventory items, each under its own name.
			Declare<InventoryItem>("DataKey", true, new InventoryItem("DataKey"));
			Declare<InventoryItem>("Letter", true, new InventoryItem("Letter"));
			Declare<InventoryItem>("Photo", true, new InventoryItem("Photo"));
		}
	}
}
