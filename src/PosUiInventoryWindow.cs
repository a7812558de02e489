/*
 * Lists the owned inventory items as a grid of buttons in a scroll view, beside an empty inspector
 * box, on a GUI layer that fades in and out. Refresh only sets a flag. The next OnGUI shows the
 * fader, and on the first frame it draws, Recreate rebuilds the item names and icons from
 * PosScript.OwnedInventoryItems and the cursor manager, after which the grid size is recomputed.
 * Layout and styles are read lazily from an XML resource on the first OnGUI, and Dispose clears
 * them so they are read again.
 */
using Phoenix.Gameplay;
using Phoenix.LogicManager;
using Phoenix.Ui;
using Phoenix.Utilities;
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using UnityEngine;

public class PosUiInventoryWindow : MonoBehaviour, IDisposable, IInventoryWindow
{
	/// <summary>
	/// The single instance that Create makes through CreateGUILayer on first use and returns on
	/// every later call.
	/// </summary>
	private static PosUiInventoryWindow invWindow;
	protected IList<string> objects;
	protected IList<GUIContent> objectsContent;
	public GUIStyle background;
	public Rect backgroundArea;
	public GUIStyle close;
	public Rect closeArea;
	public GUIStyle scroll;
	public Rect scrollArea;
	public Vector2 scrollPosition;
	public Rect scrollSize;
	public int columnCount;
	public int rowCount;
	/// <summary>
	/// A value of -1 means the grid size must be recomputed from objects on the next visible frame;
	/// Recreate and Dispose set it.
	/// </summary>
	protected int realRowCount;
	protected int itemCount;
	protected Vector2 itemSize;
	public GUIStyle inspector;
	public Rect inspectorArea;
	public GUIStyle itemButton;
	private bool refresh;
	protected Fader fader = new Fader(0.25f);
	
	public static PosUiInventoryWindow Create()
	{
		if ((invWindow == null))
		{
			invWindow = PosGuiLayers.CreateGUILayer<PosUiInventoryWindow>("Melnoro Studios Inventory Window");
		}
		return invWindow;
	}

	public void LoadInterface()
	{
		// The resource must exist; if it is missing, the cast yields null and reading text.bytes
		// throws.
		TextAsset text = (TextAsset)Resources.Load("Interfaces/InventoryWindow", typeof(TextAsset));
		XmlDocument xmlDocument = new XmlDocument();
		xmlDocument.XmlResolver = null;
		xmlDocument.Load(new MemoryStream(text.bytes));
		XmlElement interfaceParameter = PosXml.FindParameter(xmlDocument.DocumentElement, "background");
		this.background = PosXml.ReadStyle(interfaceParameter, "style", string.Empty, (new GUIStyle(GUI.skin.box)));
		this.backgroundArea = PosXml.ReadRect(interfaceParameter, "area", new Rect(0f, 0f, 320f, 200f));
		interfaceParameter = PosXml.FindParameter(xmlDocument.DocumentElement, "close");
		this.close = PosXml.ReadStyle(interfaceParameter, "style", string.Empty, (new GUIStyle(GUI.skin.button)));
		// These defaults come from values read earlier, so background must be read before close,
		// scroll and inspector, and scroll before inspector.
		this.closeArea = PosXml.ReadRect(interfaceParameter, "area", new Rect(this.backgroundArea.x + this.backgroundArea.width - 30f, 10f, 20f, 20f));
		interfaceParameter = PosXml.FindParameter(xmlDocument.DocumentElement, "scroll");
		this.scroll = PosXml.ReadStyle(interfaceParameter, "style", string.Empty, (new GUIStyle(GUI.skin.scrollView)));
		this.scrollArea = PosXml.ReadRect(interfaceParameter, "area", new Rect(10f, 10f, (this.backgroundArea.width - 30f) / 2f, this.backgroundArea.height - 20f));
		this.columnCount = PosXml.ReadInt(interfaceParameter, "columnCount", 4);
		this.rowCount = PosXml.ReadInt(interfaceParameter, "rowCount", 5);
		interfaceParameter = PosXml.FindParameter(xmlDocument.DocumentElement, "inspector");
		this.inspector = PosXml.ReadStyle(interfaceParameter, "style", string.Empty, (new GUIStyle(GUI.skin.box)));
		this.inspectorArea = PosXml.ReadRect(interfaceParameter, "area", new Rect(this.scrollArea.xMax + 10f, this.scrollArea.y, this.backgroundArea.xMax - this.scrollArea.xMax - 20f, this.scrollArea.height));
		interfaceParameter = PosXml.FindParameter(xmlDocument.DocumentElement, "itemButton");
		this.itemButton = PosXml.ReadStyle(interfaceParameter, "style", string.Empty, (new GUIStyle(GUI.skin.button)));
		this.itemSize = new Vector2(this.scrollArea.width / (float)this.columnCount, this.scrollArea.height / (float)this.rowCount);
		this.itemSize = PosXml.ReadSize(xmlDocument.DocumentElement, "itemSize");
	}
	
	public virtual void OnGUI()
	{
		// In OnGUI a lower depth is drawn in front of a higher one, so the screen fader at -4
		// covers this window.
		GUI.depth = -1;
		// background is null before the first load and again after Dispose, and either case
		// triggers a reload.
		if ((this.background == null))
		{
			this.LoadInterface();
		}
		// A pending refresh shows the window, which rebuilds on its next visible OnGUI frame.
		if (this.refresh)
		{
			this.fader.Show();
		}
		if (this.fader.SetupAlpha())
		{
			if (this.refresh)
			{
				this.Recreate();
				this.refresh = false;
			}
			if (this.realRowCount < 0)
			{
				this.realRowCount = this.rowCount;
				// While the items fit in the configured rows, rowCount is kept.
				if (this.objects.Count > this.realRowCount * this.columnCount)
				{
					// E.g. with 4 columns, 5 rows and 23 items, 23 > 20 gives (22 / 4) + 1 = 6
					// rows and 24 cells, and the last cell is drawn disabled and empty.
					this.realRowCount = (this.objects.Count - 1) / this.columnCount + 1;
					if (this.realRowCount <= 0)
					{
						this.realRowCount = 1;
					}
				}
				this.itemCount = this.realRowCount * this.columnCount;
				this.scrollSize = new Rect(0f, 0f, (float)this.columnCount * this.itemSize.x, (float)this.realRowCount * this.itemSize.y);
			}
			GUI.Box(this.backgroundArea, string.Empty, this.background);
			if (GUI.Button(this.closeArea, string.Empty, this.close))
			{
				this.Dismiss();
			}
			// Input scrolling is applied first, with the content height as its limit;
			// BeginScrollView then handles the scrollbars.
			this.scrollPosition = PosGuiLayers.ScrollFromInput(this.scrollArea, this.scrollPosition, this.scrollSize.height);
			this.scrollPosition = GUI.BeginScrollView(this.scrollArea, this.scrollPosition, this.scrollSize);
			float startX = 0f;
			float startY = 0f;
			GUIContent emptyButtonContent = new GUIContent();
			for (int i = 0; i < itemCount; ++i)
			{
				// Cells are laid out row by row: each new row resets x and moves y down, except
				// for the first row.
				if (i % this.columnCount == 0)
				{
					startX = 0f;
					if (i > 0)
					{
						startY += this.itemSize.y;
					}
				}
				else
				{
					startX += this.itemSize.x;
				}
				GUIContent normal;
				// Cells beyond the item list are disabled and drawn with empty content, and a null
				// icon entry also falls back to empty content.
				if (i < objects.Count)
				{
					GUI.enabled = true;
					normal = objectsContent[i];
				}
				else
				{
					GUI.enabled = false;
					normal = emptyButtonContent;
				}
				if (normal == null)
				{
					normal = emptyButtonContent;
				}
				GUI.Button(new Rect(startX, startY, this.itemSize.x, this.itemSize.y), normal, this.itemButton);
			}
			GUI.EndScrollView();
			GUI.Box(this.inspectorArea, string.Empty, this.inspector);
			this.fader.ResetAlpha();
		}
	}
	
	private void Recreate()
	{
		// objects and objectsContent are parallel lists that share indexes, and both are rebuilt
		// from scratch on every call.
		IList<string> ownedInventoryItems = PosScript.OwnedInventoryItems;
		objects = new List<string>();
		objectsContent = new List<GUIContent>();
		ICursorManager cursorManager = Phoenix.LogicManager.LogicManager.InterfaceManager.CursorManager;
		foreach (string itemName in ownedInventoryItems)
		{
			objects.Add(itemName);
			// Each icon is looked up as a cursor named "Inventory" followed by the item name; if
			// none is found, a warning is logged and the name is shown as text instead.
			ICursor inventoryCursor = cursorManager.FindCursor("Inventory" + itemName);
			if (inventoryCursor == null)
			{
				UnityEngine.Debug.LogWarning(string.Format("Was not able to locate an icon for " + itemName + ".", new object[0]));
				objectsContent.Add(new GUIContent(itemName));
			}
			else
			{
				objectsContent.Add(new GUIContent(inventoryCursor.Normal));
			}
		}
		// Forces OnGUI to recompute the rows, cell count and scroll content size for the new list.
		this.realRowCount = -1;
		this.fader.Show();
	}
	
	public void Refresh()
	{
		this.refresh = true;
	}
	
	public void SlowDismiss()
	{
		// Does the same fade-out as Dismiss.
		this.Dismiss();
	}
	
	public void Dismiss()
	{
		// Hide is called only when the fader is not already hiding.
		if ((!this.fader.Hiding))
		{
			this.fader.Hide();
		}
	}
	
	public void Dispose()
	{
		// Clearing background makes the next OnGUI reload the interface, and -1 forces the grid to
		// be recomputed.
		this.background = null;
		this.objects = null;
		this.close = null;
		this.scroll = null;
		this.inspector = null;
		this.itemButton = null;
		this.realRowCount = -1;
	}
	
	public void SetItemActions(InventoryItem invItem, IAction lookAction, IAction handAction)
	{
	}
	
	public void SetCombineAction(InventoryItem oldItem1, InventoryItem oldItem2, InventoryItem newItem, IAction combineAction)
	{
	}
	
	public void Clear()
	{
	}
}
