using Phoenix.Gameplay;
using Phoenix.LogicManager;
using Phoenix.Ui;
using Phoenix.Utilities;
using System;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

/// <summary>
/// Full-screen IMGUI overlay for one inset puzzle. The player opens hotspots on the picture, picks
/// one of three choices for each, and finishes once every hotspot has a choice. A single instance
/// is shared and reused through Create.
/// </summary>
public class PosMoeInsetAnalysis2 : MonoBehaviour
{
	private static PosMoeInsetAnalysis2 posMoeAnalysis;

	private ICursorManager cursorManager;

	private UniversalFont interfaceFont;

	private UniversalFont narrowFont;

	private UniversalFont wideFont;

	private UniversalFont wideMediumFont;

	private Texture2D backgroundTexture;

	private Texture2D textBackgroundTexture;

	private Texture2D layer1Texture;

	private Texture2D layer2Texture;

	private Texture2D layer4Texture;

	private Texture2D exitOff;

	private Texture2D exitOn;

	private Texture2D scrollBarTexture;

	private Texture2D scrollThumbTexture;

	private Texture2D dataPointBorderTexture;

	private Texture2D dataPointDividerTexture;

	private Texture2D radioOffTexture;

	private Texture2D radioOnTexture;

	private Texture2D finishOff;

	private Texture2D finishOn;

	private Texture2D buttonOff;

	private Texture2D buttonOn;

	private Texture2D analyzeOff;

	private Texture2D analyzeOn;

	private Texture2D analyzePicked;

	private bool isOpen;

	private float dataPointsFullHeight;

	private Vector2 scrollbarPosition;

	private bool usedEvent;

	private Vector2 mousePos;

	private bool isMouseDown;

	private bool isMouseUp;

	private bool isMouseHeldDown;

	private float scaleFactor;

	private bool waitingOnSubroutine;

	private AudioSource sfxAudioSource;

	private AudioClip generalClickSFX;

	private AudioClip completeSFX;

	private AudioClip failSFX;

	private string puzzleName;

	private Texture2D puzzleImage;

	private List<PosMoeInsetAnalysis2.AnalysisHotspot> analysisHotspots;

	private IDictionary<string, int> hotspotChoiceMap;

	private string currentHotspot;

	private Texture2D currentHotspotImage;

	private bool currentHotspotHasRect;

	private Rect currentHotspotRect;

	private bool tryAgain;

	private static Texture2D lineTex;

	private GUIStyle oldVerticalScrollbarStyle;

	private GUIStyle oldVerticalScrollbarThumbStyle;

	private string currentTutorialLineID;

	private Color cyanColor = new Color(0.5529f, 0.9216f, 0.96078f, 1f);

	private Color cyanColorFaded = new Color(0.2f, 0.62f, 0.67f, 0.74f);

	private Color backgroundColor = Color.white;

	public PosMoeInsetAnalysis2()
	{
	}

	private static string translatorPrefix = "GUI_InsetAnalysis_";

	public static PosMoeInsetAnalysis2 Create()
	{
		if (PosMoeInsetAnalysis2.posMoeAnalysis == null)
		{
			PosMoeInsetAnalysis2.posMoeAnalysis = PosGuiLayers.CreateGUILayer<PosMoeInsetAnalysis2>("Moe Inset Analysis");
			// A 2D-like source: panLevel 0 and a large minDistance keep the UI sounds at full
			// volume no matter where the listener is.
			PosMoeInsetAnalysis2.posMoeAnalysis.sfxAudioSource = PosMoeInsetAnalysis2.posMoeAnalysis.gameObject.AddComponent<AudioSource>();
			PosMoeInsetAnalysis2.posMoeAnalysis.sfxAudioSource.minDistance = 400f;
			PosMoeInsetAnalysis2.posMoeAnalysis.sfxAudioSource.panLevel = 0f;
		}
		return PosMoeInsetAnalysis2.posMoeAnalysis;
	}

	public static void Close()
	{
		if (PosMoeInsetAnalysis2.posMoeAnalysis != null)
		{
			PosMoeInsetAnalysis2.posMoeAnalysis.Dismiss();
		}
	}

	public void LoadResources()
	{
		this.backgroundTexture = new Texture2D(1, 1);
		this.backgroundTexture.SetPixel(0, 0, new Color(0f, 0f, 0f, 0.89f));
		this.backgroundTexture.Apply();
		this.backgroundTexture.wrapMode = TextureWrapMode.Repeat;
		this.textBackgroundTexture = new Texture2D(1, 1);
		this.textBackgroundTexture.SetPixel(0, 0, Color.white);
		this.textBackgroundTexture.Apply();
		this.textBackgroundTexture.wrapMode = TextureWrapMode.Repeat;
		this.layer1Texture = this.LoadTexture("Layer1");
		this.layer2Texture = this.LoadTexture("Layer2");
		this.layer4Texture = this.LoadTexture("Layer4");
		this.exitOff = this.LoadTexture("ExitOff");
		this.exitOn = this.LoadTexture("ExitOn");
		this.scrollBarTexture = this.LoadTexture("ScrollBar");
		this.scrollThumbTexture = this.LoadTexture("ScrollThumb");
		this.dataPointBorderTexture = this.LoadTexture("DataPointBorder");
		this.dataPointDividerTexture = this.LoadTexture("DataPointDivider");
		this.radioOffTexture = this.LoadTexture("RadioOff");
		this.radioOnTexture = this.LoadTexture("RadioOn");
		this.finishOff = this.LoadTexture("FinishOff");
		this.finishOn = this.LoadTexture("FinishOn");
		this.buttonOff = this.LoadTexture("ButtonOff");
		this.buttonOn = this.LoadTexture("ButtonOn");
		this.analyzeOff = this.LoadTexture("EyeOff");
		this.analyzeOn = this.LoadTexture("EyeOn");
		this.analyzePicked = this.LoadTexture("EyePicked");
		this.narrowFont = new UniversalFont("Fonts/BaucherGotURWExt-Med");
		this.wideFont = new UniversalFont("Fonts/MavenPro-Regular");
		this.wideMediumFont = new UniversalFont("Fonts/MavenPro-Medium");
		this.interfaceFont = this.narrowFont;
		this.generalClickSFX = (Resources.Load("Audio/SFX/UI/ui-generalclick") as AudioClip);
		this.completeSFX = (Resources.Load("Audio/SFX/UI/ui-person-itemanalysis-complete") as AudioClip);
		this.failSFX = (Resources.Load("Audio/SFX/UI/ui-person-itemanalysis-fail") as AudioClip);
	}

	public void UnloadResources()
	{
		// backgroundTexture being null means the resources are already unloaded. Unloading is
		// skipped while the screen is open, because OnGUI would draw destroyed textures.
		if (this.backgroundTexture == null)
		{
			return;
		}
		if (this.isOpen)
		{
			return;
		}
		// The two 1x1 textures are created at runtime, so they are destroyed. The rest came from
		// Resources and are unloaded instead.
		UnityEngine.Object.Destroy(this.backgroundTexture);
		UnityEngine.Object.Destroy(this.textBackgroundTexture);
		Resources.UnloadAsset(this.layer1Texture);
		Resources.UnloadAsset(this.layer2Texture);
		Resources.UnloadAsset(this.layer4Texture);
		Resources.UnloadAsset(this.exitOff);
		Resources.UnloadAsset(this.exitOn);
		Resources.UnloadAsset(this.scrollBarTexture);
		Resources.UnloadAsset(this.scrollThumbTexture);
		Resources.UnloadAsset(this.dataPointBorderTexture);
		Resources.UnloadAsset(this.dataPointDividerTexture);
		Resources.UnloadAsset(this.radioOffTexture);
		Resources.UnloadAsset(this.radioOnTexture);
		Resources.UnloadAsset(this.finishOff);
		Resources.UnloadAsset(this.finishOn);
		Resources.UnloadAsset(this.buttonOff);
		Resources.UnloadAsset(this.buttonOn);
		Resources.UnloadAsset(this.analyzeOff);
		Resources.UnloadAsset(this.analyzeOn);
		Resources.UnloadAsset(this.analyzePicked);
		this.backgroundTexture = null;
		this.textBackgroundTexture = null;
		this.layer1Texture = null;
		this.layer2Texture = null;
		this.layer4Texture = null;
		this.exitOff = null;
		this.exitOn = null;
		this.scrollBarTexture = null;
		this.scrollThumbTexture = null;
		this.dataPointBorderTexture = null;
		this.dataPointDividerTexture = null;
		this.radioOffTexture = null;
		this.radioOnTexture = null;
		this.finishOff = null;
		this.finishOn = null;
		this.buttonOff = null;
		this.buttonOn = null;
		this.analyzeOff = null;
		this.analyzeOn = null;
		this.analyzePicked = null;
	}

	private Texture2D LoadTexture(string textureName)
	{
		return Resources.Load("Interfaces/Analysis/ItemGUI/" + textureName, typeof(Texture2D)) as Texture2D;
	}

	private void PlayAudioClip(AudioClip audioClip)
	{
		this.sfxAudioSource.volume = PosPrefsManager.GetFullSFXVolume();
		this.sfxAudioSource.clip = audioClip;
		this.sfxAudioSource.Play();
	}

	public void Show(string puzzleName)
	{
		this.puzzleName = puzzleName;
		this.puzzleImage = (Resources.Load("Interfaces/Analysis/Inset/Analysis-" + puzzleName, typeof(Texture2D)) as Texture2D);
		// Reset needs puzzleName, so it must be assigned before this call.
		this.Reset();
		this.isOpen = true;
		this.scrollbarPosition = new Vector2(0f, 0f);
		// Each tutorial line is shown at most once per save (see ShowTutorial).
		this.ShowTutorial("_InsetTutorial1");
	}

	public void Dismiss()
	{
		// Frees the puzzle image and the per-hotspot images. The shared UI textures stay loaded
		// until UnloadResources runs.
		if (this.isOpen)
		{
			this.isOpen = false;
			Resources.UnloadAsset(this.puzzleImage);
			this.puzzleImage = null;
			foreach (PosMoeInsetAnalysis2.AnalysisHotspot analysisHotspot in this.analysisHotspots)
			{
				Resources.UnloadAsset(analysisHotspot.Image);
				analysisHotspot.Image = null;
			}
		}
	}

	public void Start()
	{
		MemoryManager.OnMemoryLow += this.OnMemoryLow;
	}

	public void Destroy()
	{
		MemoryManager.OnMemoryLow -= this.OnMemoryLow;
		this.UnloadResources();
	}

	public void OnMemoryLow()
	{
		this.UnloadResources();
	}

	private void Reset()
	{
		this.analysisHotspots = new List<PosMoeInsetAnalysis2.AnalysisHotspot>();
		PosMoeSaveElementsObject saveElements = (LogicManager.InterfaceManager.CustomSaveElements as PosMoeSaveElements).SaveElements;
		if (!saveElements.insetChoiceMap.ContainsKey(this.puzzleName))
		{
			saveElements.insetChoiceMap.Add(this.puzzleName, new Dictionary<string, int>());
		}
		// This is the live dictionary held in the save elements, not a copy. Radio clicks that
		// write into hotspotChoiceMap therefore go straight into saved state and persist across
		// Show calls for the same puzzle.
		this.hotspotChoiceMap = saveElements.insetChoiceMap[this.puzzleName];
		XmlDocument xmlDocument = PosXml.LoadXmlDocument("Interfaces/Analysis/Analysis-Inset2-DataPoints");
		if (xmlDocument != null)
		{
			foreach (object obj in xmlDocument.DocumentElement)
			{
				XmlNode xmlNode = (XmlNode)obj;
				if (xmlNode is XmlElement)
				{
					XmlElement xmlElement = xmlNode as XmlElement;
					if (xmlElement.Name == "Puzzle")
					{
						string strA = PosXml.ReadParameter(xmlElement, "Name");
						// Only Puzzle elements whose Name equals puzzleName are read. If several
						// match, all their hotspots are appended. If none match, the list stays
						// empty, the found count is 0/0, and Finish appears at once.
						if (strA.Equals(this.puzzleName))
						{
							foreach (object obj2 in xmlElement.ChildNodes)
							{
								XmlNode xmlNode2 = (XmlNode)obj2;
								if (xmlNode2 is XmlElement)
								{
									XmlElement xmlElement2 = xmlNode2 as XmlElement;
									if (xmlElement2.Name == "Hotspot")
									{
										PosMoeInsetAnalysis2.AnalysisHotspot item = new PosMoeInsetAnalysis2.AnalysisHotspot();
										item.DataPoint = PosXml.ReadParameter(xmlElement2, "DataPoint");
										item.CorrectChoices = new List<int>();
										item.Position = PosXml.ReadPoint(xmlElement2, "Position");
										string text = "Interfaces/Analysis/Inset/Analysis-" + this.puzzleName + "_" + item.DataPoint;
										item.Image = (Resources.Load(text, typeof(Texture2D)) as Texture2D);
										if (item.Image == null)
										{
											Debug.LogError("Couldn't load: " + text);
										}
										foreach (object obj3 in xmlElement2.ChildNodes)
										{
											XmlNode xmlNode3 = (XmlNode)obj3;
											if (xmlNode3 is XmlElement)
											{
												XmlElement xmlElement3 = xmlNode3 as XmlElement;
												if (xmlElement3.Name == "Correct")
												{
													// int.Parse throws on non-numeric text, which would
													// abort the whole load. Choices are shown as 1 to 3,
													// so a Correct value outside that range can never
													// match.
													item.CorrectChoices.Add(int.Parse(xmlElement3.InnerText));
												}
											}
										}
										// Seeds 0 (unanswered) only for hotspots that have no
										// saved choice yet, so a reopened puzzle keeps the earlier
										// answers. Entries for data points no longer in the XML
										// stay in the map untouched.
										if (!this.hotspotChoiceMap.ContainsKey(item.DataPoint))
										{
											this.hotspotChoiceMap.Add(item.DataPoint, 0);
										}
										this.analysisHotspots.Add(item);
									}
								}
							}
						}
					}
				}
			}
		}
		this.currentHotspot = null;
		this.currentHotspotHasRect = false;
	}

	public void OnGUI()
	{
		// A negative depth draws this layer on top of GUI layers that have a higher depth.
		GUI.depth = -2;
		this.cursorManager = LogicManager.InterfaceManager.CursorManager;
		if (!this.isOpen)
		{
			this.cursorManager.NotifyHoverGUIExited(base.gameObject);
			return;
		}
		this.cursorManager.NotifyHoverGUIEntered(base.gameObject);
		// Resources are loaded lazily here, because UnloadResources may have freed them after a
		// low-memory event while the screen was closed.
		if (this.backgroundTexture == null)
		{
			this.LoadResources();
		}
		Event current = Event.current;
		this.usedEvent = false;
		this.mousePos = current.mousePosition;
		this.isMouseDown = PosGuiLayers.IsLeftMouseDown(true);
		this.isMouseUp = PosGuiLayers.IsLeftMouseUp(true);
		this.isMouseHeldDown = PosGuiLayers.IsLeftMouseHeldDown(true);
		if (this.waitingOnSubroutine)
		{
			this.usedEvent = true;
		}
		this.scaleFactor = PosUiFitter.GetXScaleFactor();
		float num = 10f * this.scaleFactor;
		float num2 = 40f * this.scaleFactor;
		Rect guirect = PosUiFitter.GetGUIRect();
		GUI.DrawTexture(guirect, this.backgroundTexture);
		float num3 = (float)this.layer1Texture.width * this.scaleFactor;
		float num4 = (float)this.layer1Texture.height * this.scaleFactor;
		Rect rect = new Rect(guirect.center.x - num3 / 2f, guirect.center.y - num4 / 2f, num3, num4);
		GUI.DrawTexture(rect, this.layer1Texture);
		GUI.DrawTexture(rect, this.layer2Texture);
		float num5 = (GUI.skin.verticalScrollbarThumb.fixedWidth + 5f) * this.scaleFactor;
		Rect rect2 = new Rect(rect.x + 1420f * this.scaleFactor, rect.y + 376f * this.scaleFactor, 370f * this.scaleFactor, 724f * this.scaleFactor);
		this.interfaceFont = this.wideFont;
		Rect rect3 = this.DisplayLabel(rect2.x + num2, rect2.y - num2, this.SpaceLabel("_DataPoints"), this.cyanColor, 26f, TextAnchor.LowerLeft, false, false, false, 0f, false, false);
		this.DisplayLabel(rect2.x + num2, rect3.y - num, this.SpaceLabel("_Analysis"), this.cyanColorFaded, 24f, TextAnchor.LowerLeft, false, false, false, 0f, false, false);
		this.interfaceFont = this.narrowFont;
		// Keeps the scroll content at least as tall as the viewport. Without this, the first frame
		// after load (height 0) and short lists would produce a content rect smaller than the
		// view.
		if (this.dataPointsFullHeight < rect2.height)
		{
			this.dataPointsFullHeight = rect2.height;
		}
		this.SetScrollbarStyle();
		this.scrollbarPosition = PosGuiLayers.ScrollFromInput(rect2, this.scrollbarPosition, this.dataPointsFullHeight);
		Vector2 vector = GUI.BeginScrollView(rect2, this.scrollbarPosition, new Rect(0f, 0f, rect2.width - num5, this.dataPointsFullHeight));
		// Accepts the scroll view's own drag result only during a live, unconsumed mouse event.
		// Otherwise the position comes from ScrollFromInput, so the two sources don't overwrite
		// each other on repaint passes.
		if (!this.scrollbarPosition.Equals(vector) && !this.waitingOnSubroutine && !this.usedEvent && (this.isMouseUp || this.isMouseDown || this.isMouseHeldDown))
		{
			this.scrollbarPosition = vector;
		}
		this.UnsetScrollbarStyle();
		float num6 = 10f * this.scaleFactor;
		float num7 = num6;
		float num8 = 10f * this.scaleFactor;
		float num9 = num8;
		float num10 = (float)this.dataPointDividerTexture.width * this.scaleFactor;
		float num11 = (float)this.dataPointDividerTexture.height * this.scaleFactor;
		float num12 = (float)this.dataPointBorderTexture.width * this.scaleFactor;
		float num13 = (float)this.dataPointBorderTexture.height * this.scaleFactor;
		float wordWrapWidth = 287f * this.scaleFactor;
		if (PosScript.GetGlobalBool("Analysis_Inset_" + this.puzzleName + "_IsSolved"))
		{
			Rect rect4 = new Rect(num7, num9, num10, num11);
			GUI.DrawTexture(rect4, this.dataPointDividerTexture);
			num9 += rect4.height + num8 / 2f;
			this.interfaceFont = this.wideMediumFont;
			Rect rect5 = this.DisplayLabel(num7, num9, this.puzzleName + "_Solution", this.cyanColor, 20f, TextAnchor.UpperLeft, false, false, true, wordWrapWidth, false, false);
			num9 += rect5.height;
			this.interfaceFont = this.narrowFont;
			num9 += num8 / 2f;
			Rect rect6 = new Rect(num7, num9, num10, num11);
			GUI.DrawTexture(rect6, this.dataPointDividerTexture);
			num9 += rect6.height;
			num9 += num8;
		}
		bool flag = true;
		int num14 = 0;
		foreach (PosMoeInsetAnalysis2.AnalysisHotspot analysisHotspot in this.analysisHotspots)
		{
			// A stored choice of 0 means the hotspot is still unanswered. Any unanswered or
			// incorrect hotspot clears the all-correct flag, and only answered hotspots are
			// counted and listed.
			if (this.hotspotChoiceMap[analysisHotspot.DataPoint] == 0)
			{
				flag = false;
			}
			else
			{
				if (!analysisHotspot.CorrectChoices.Contains(this.hotspotChoiceMap[analysisHotspot.DataPoint]))
				{
					flag = false;
				}
				num14++;
				Rect rect7 = new Rect(num7, num9, num10, num11);
				GUI.DrawTexture(rect7, this.dataPointDividerTexture);
				num9 += rect7.height + num8 / 2f;
				Rect rect8 = new Rect(num7, num9, num12, num13);
				GUI.DrawTexture(rect8, analysisHotspot.Image);
				PosUiHotspots.DrawHotspotBackground(this.ShrinkRect(rect8), 3);
				num9 += rect8.height + num8;
				this.interfaceFont = this.wideMediumFont;
				Rect rect9 = this.DisplayLabel(num7, num9, this.puzzleName + "_" + analysisHotspot.DataPoint, this.cyanColor, 20f, TextAnchor.UpperLeft, false, false, true, wordWrapWidth, false, false);
				num9 += rect9.height;
				rect9 = this.DisplayLabel(num7, num9, this.puzzleName + "_" + analysisHotspot.DataPoint + "_Choice" + this.hotspotChoiceMap[analysisHotspot.DataPoint], this.cyanColor, 20f, TextAnchor.UpperLeft, false, false, true, wordWrapWidth, false, false);
				num9 += rect9.height;
				this.interfaceFont = this.narrowFont;
				num9 += num8 / 2f;
				Rect rect10 = new Rect(num7, num9, num10, num11);
				GUI.DrawTexture(rect10, this.dataPointDividerTexture);
				num9 += rect10.height;
				num9 += num8;
			}
		}
		// The content height measured in this frame sizes the scroll view in the next frame, so a
		// newly answered hotspot reaches its full scroll range one frame late.
		this.dataPointsFullHeight = num9;
		GUI.EndScrollView();
		float num15 = (float)this.puzzleImage.width * this.scaleFactor;
		float num16 = (float)this.puzzleImage.height * this.scaleFactor;
		Rect rect11 = new Rect(rect.x + 120f * this.scaleFactor, rect.y + 230f * this.scaleFactor, num15, num16);
		GUI.DrawTexture(rect11, this.puzzleImage);
		bool flag2 = false;
		// While the cursor is over the open choice panel, the hotspot markers below it stop
		// reacting and a click there does not count as a click on the picture that would close the
		// panel.
		if (this.currentHotspotHasRect && this.currentHotspotRect.Contains(this.mousePos))
		{
			flag2 = true;
		}
		float num17 = (float)this.analyzeOff.width * this.scaleFactor;
		float num18 = (float)this.analyzeOff.height * this.scaleFactor;
		Vector2 vector2 = new Vector2(5f, 23f) * this.scaleFactor;
		if (!PosScript.GetGlobalBool("Analysis_Inset_" + this.puzzleName + "_IsSolved"))
		{
			foreach (PosMoeInsetAnalysis2.AnalysisHotspot analysisHotspot2 in this.analysisHotspots)
			{
				// Hotspot positions are in the unscaled pixels of the puzzle image. The offset of
				// (5,23) moves the eye icon so that it sits relative to the point.
				Vector3 v = (Vector3)(analysisHotspot2.Position * this.scaleFactor);
				Rect rect12 = new Rect(rect11.x + v.x - vector2.x, rect11.y + v.y - vector2.y, num17, num18);
				if (!flag2 && !this.tryAgain)
				{
					if (rect12.Contains(this.mousePos))
					{
						GUI.DrawTexture(rect12, this.analyzeOn);
					}
					else if (this.hotspotChoiceMap[analysisHotspot2.DataPoint] == 0)
					{
						GUI.DrawTexture(rect12, this.analyzeOff);
					}
					else
					{
						GUI.DrawTexture(rect12, this.analyzePicked);
					}
					if (this.InterpretButton(rect12))
					{
						this.currentHotspot = analysisHotspot2.DataPoint;
						this.currentHotspotImage = analysisHotspot2.Image;
						// On the first frame after a hotspot is picked there is no panel rect yet.
						// The panel is then placed at a fixed spot and drawn with Color.clear
						// text, so it is laid out invisibly once. Later frames use that measured
						// height to put it above the bottom edge and draw it visibly.
						this.currentHotspotHasRect = false;
					}
				}
				else if (this.hotspotChoiceMap[analysisHotspot2.DataPoint] == 0)
				{
					GUI.DrawTexture(rect12, this.analyzeOff);
				}
				else
				{
					GUI.DrawTexture(rect12, this.analyzePicked);
				}
			}
		}
		if (this.currentHotspot != null)
		{
			float num19 = (float)this.radioOnTexture.width * this.scaleFactor;
			float num20 = (float)this.radioOnTexture.height * this.scaleFactor;
			float num21 = 5f * this.scaleFactor;
			float num22 = 3f * this.scaleFactor;
			float num23 = num19 + num21 + wordWrapWidth;
			num7 = rect.x + 1380f * this.scaleFactor - num23;
			Color white = Color.clear;
			if (this.currentHotspotHasRect)
			{
				float num24 = (float)this.currentHotspotImage.width * this.scaleFactor;
				float num25 = (float)this.currentHotspotImage.height * this.scaleFactor;
				// The hotspot's preview image sits right-aligned just above the panel, with a gap
				// of 4*num21, which is 20 units at scale 1.
				Rect position = new Rect(this.currentHotspotRect.xMax - num24, this.currentHotspotRect.y - num25 - num21 * 4f, num24, num25);
				GUI.DrawTexture(position, this.currentHotspotImage);
				PosUiHotspots.DrawHotspotBackground(this.ShrinkRect(position), 3);
				PosUiHotspots.DrawHotspotBackground(this.currentHotspotRect, 0);
				white = this.cyanColor;
				// Anchors the bottom of the panel at 1080 layout units, using the height measured
				// in the previous frame, e.g. a 200-pixel panel at scale 1 starts at rect.y+880.
				num9 = rect.y + 1080f * this.scaleFactor - this.currentHotspotRect.height;
			}
			else
			{
				num9 = rect.y + 680f * this.scaleFactor;
			}
			// The height of 10 is temporary. It is replaced by the real measured height below,
			// once all three choices have been laid out.
			this.currentHotspotRect = new Rect(num7, num9, num23, 10f);
			this.interfaceFont = this.wideMediumFont;
			Rect rect13 = this.DisplayLabel(num7, num9, this.puzzleName + "_" + this.currentHotspot, white, 20f, TextAnchor.UpperLeft, false, false, true, wordWrapWidth, false, false);
			num9 += rect13.height + num21;
			for (int i = 1; i <= 3; i++)
			{
				Texture2D image = this.radioOffTexture;
				if (i == this.hotspotChoiceMap[this.currentHotspot])
				{
					image = this.radioOnTexture;
				}
				Rect rect14 = new Rect(num7, num9, num19, num20);
				if (this.currentHotspotHasRect)
				{
					// Radio buttons are hidden during the invisible measuring pass but still take
					// space, so the measured height matches the visible layout.
					GUI.DrawTexture(rect14, image);
				}
				rect13 = this.DisplayLabel(rect14.xMax + num21, rect14.y + num22, this.puzzleName + "_" + this.currentHotspot + "_Choice" + i, white, 20f, TextAnchor.UpperLeft, false, false, true, wordWrapWidth, false, false);
				num9 = Mathf.Max(rect13.yMax, rect14.yMax) + num21;
				if (!this.tryAgain && this.InterpretButton(rect14))
				{
					// Choices are 1-based. Writing i here updates the save map straight away, and
					// it also replaces the 0 placeholder, which marks the hotspot as answered.
					this.hotspotChoiceMap[this.currentHotspot] = i;
				}
			}
			this.interfaceFont = this.narrowFont;
			this.currentHotspotRect.height = num9 - this.currentHotspotRect.y;
			this.currentHotspotHasRect = true;
		}
		// A click release on the picture outside the panel closes the panel. This runs after the
		// hotspot buttons, so a click on a marker has already set usedEvent and keeps its panel
		// open.
		if (!this.tryAgain && !flag2 && rect11.Contains(this.mousePos) && !this.waitingOnSubroutine && !this.usedEvent && this.isMouseUp)
		{
			this.usedEvent = true;
			this.currentHotspot = null;
			this.currentHotspotHasRect = false;
		}
		float x = rect.x + 1424f * this.scaleFactor;
		float y = rect.y + 1133f * this.scaleFactor;
		string text = PosTranslator.GetValue(PosMoeInsetAnalysis2.translatorPrefix + "_Found") + ": " + num14 + "/" + this.analysisHotspots.Count;
		if (PosScript.GetGlobalBool("Analysis_Inset_" + this.puzzleName + "_IsSolved"))
		{
			text = "_InsetAnalysisComplete";
		}
		Color cyan = this.cyanColor;
		this.interfaceFont = this.narrowFont;
		// Finish is offered only when every hotspot has a choice and the puzzle is not solved yet.
		// Whether the answers are correct is checked only on click, through flag.
		if (num14 == this.analysisHotspots.Count && !PosScript.GetGlobalBool("Analysis_Inset_" + this.puzzleName + "_IsSolved"))
		{
			this.ShowTutorial("_InsetTutorial2");
			float num26 = (float)this.finishOn.width * this.scaleFactor;
			float num27 = (float)this.finishOn.height * this.scaleFactor;
			Rect rect15 = new Rect(rect2.x, rect2.yMax + 20f * this.scaleFactor, num26, num27);
			if (rect15.Contains(this.mousePos))
			{
				GUI.DrawTexture(rect15, this.finishOn);
			}
			else
			{
				GUI.DrawTexture(rect15, this.finishOff);
			}
			this.DisplayLabel(rect15.center.x, rect15.y + num27 * 0.65f, "_Finish", this.cyanColor, 32f, TextAnchor.MiddleCenter, true, true, false, 0f, false, false);
			if (!this.tryAgain && this.InterpretButton(rect15))
			{
				this.currentHotspot = null;
				this.currentHotspotHasRect = false;
				// Success is saved as a script global. Because the follow-up subroutine blocks all
				// input until ReturnAction.Trigger runs, clicks during the script are ignored.
				if (flag)
				{
					PosScript.SetGlobalBool("Analysis_Inset_" + this.puzzleName + "_IsSolved", true);
					this.scrollbarPosition = Vector2.zero;
					this.PlayAudioClip(this.completeSFX);
					this.CallSubroutine("Inset_" + this.puzzleName + "_Solved");
				}
				else
				{
					// While tryAgain is set, every other button, the hotspots and the radio
					// choices are disabled, so the only way forward is the Try Again button. The
					// wrong answers stay in place for the player to change.
					this.tryAgain = true;
					this.PlayAudioClip(this.failSFX);
					this.ShowTutorial("_InsetTutorial3");
				}
			}
		}
		else
		{
			this.DisplayLabel(x, y, text, cyan, 44f, TextAnchor.UpperLeft, false, false, false, 0f, false, false);
		}
		GUI.DrawTexture(rect, this.layer4Texture);
		this.interfaceFont = this.wideFont;
		this.DisplayLabel(rect.x + 1000f * this.scaleFactor, rect.y + 1140f * this.scaleFactor, this.SpaceLabel(this.puzzleName), this.cyanColor, 26f, TextAnchor.MiddleCenter, true, true, false, 0f, false, false);
		this.interfaceFont = this.narrowFont;
		float num28 = (float)this.exitOn.width * this.scaleFactor;
		float num29 = (float)this.exitOn.height * this.scaleFactor;
		Rect rect16 = new Rect(rect.x + 1710f * this.scaleFactor, rect.y + 1130f * this.scaleFactor, num28, num29);
		if (rect16.Contains(this.mousePos))
		{
			GUI.DrawTexture(rect16, this.exitOn);
		}
		else
		{
			GUI.DrawTexture(rect16, this.exitOff);
		}
		this.DisplayLabel(rect16.xMax - 20f * this.scaleFactor, rect16.yMax - 5f * this.scaleFactor, "_Exit", this.cyanColor, 32f, TextAnchor.LowerRight, false, false, false, 0f, false, false);
		if (!this.tryAgain && this.InterpretButton(rect16))
		{
			this.Dismiss();
		}
		if (this.tryAgain)
		{
			float num30 = 300f * this.scaleFactor;
			float num31 = 300f * this.scaleFactor;
			Rect rect17 = new Rect(rect11.x + (num15 - num30) / 2f, rect11.y + (num16 - num31) / 2f, num30, num31);
			PosUiHotspots.DrawHotspotBackground(rect17, 0);
			this.interfaceFont = this.wideMediumFont;
			this.DisplayLabel(rect17.x + num, rect17.y + num, "_TryAgainMessage", this.cyanColor, 22f, TextAnchor.UpperLeft, false, false, true, num30 - num * 2f, false, false);
			this.interfaceFont = this.narrowFont;
			float num32 = (float)this.buttonOn.width * this.scaleFactor;
			float num33 = (float)this.buttonOn.height * this.scaleFactor;
			Rect rect18 = new Rect(rect17.center.x - num32 / 2f, rect17.yMax - num2 - num33, num32, num33);
			if (rect18.Contains(this.mousePos))
			{
				GUI.DrawTexture(rect18, this.buttonOn);
			}
			else
			{
				GUI.DrawTexture(rect18, this.buttonOff);
			}
			this.DisplayCenteredLabel(rect18.center.x, rect18.y + rect18.height * 0.65f, "_TryAgain", this.cyanColor, 32f);
			if (this.InterpretButton(rect18))
			{
				this.tryAgain = false;
			}
		}
		// Consuming every mouse down and up keeps clicks from passing through this overlay to
		// lower GUI layers or the game world. The current tutorial caption is also dismissed on
		// any click.
		if (this.isMouseDown || this.isMouseUp)
		{
			this.HideCurrentTutorial();
			current.Use();
		}
	}

	private static void DrawLine(Vector2 pointA, Vector2 pointB, float width)
	{
		Matrix4x4 matrix = GUI.matrix;
		if (!PosMoeInsetAnalysis2.lineTex)
		{
			PosMoeInsetAnalysis2.lineTex = new Texture2D(1, 1);
			PosMoeInsetAnalysis2.lineTex.SetPixel(0, 0, Color.white);
			PosMoeInsetAnalysis2.lineTex.Apply();
		}
		// Vector3.Angle is unsigned (0 to 180). The angle is negated when pointB lies above
		// pointA, so RotateAroundPivot turns the right way in GUI space, where y points down.
		float num = Vector3.Angle(pointB - pointA, Vector2.right);
		if (pointA.y > pointB.y)
		{
			num = -num;
		}
		GUIUtility.RotateAroundPivot(num, pointA);
		GUI.DrawTexture(new Rect(pointA.x, pointA.y, (pointB - pointA).magnitude, width), PosMoeInsetAnalysis2.lineTex);
		// Restores the matrix so the rotation does not leak into later GUI drawing.
		GUI.matrix = matrix;
	}

	private Rect ShrinkRect(Rect imageRect)
	{
		float num = 5f * this.scaleFactor;
		return new Rect(imageRect.x + num, imageRect.y + num, imageRect.width - num * 2f, imageRect.height - num * 2f);
	}

	/// <summary>
	/// Puts a space between the characters of the translated label, e.g. "DATA" becomes "D A T A".
	/// The value must not be empty, because Substring would then get -1 and throw.
	/// </summary>
	private string SpaceLabel(string label)
	{
		string text = string.Empty;
		string value = PosTranslator.GetValue(PosMoeInsetAnalysis2.translatorPrefix + label);
		foreach (char c in value)
		{
			text = text + c + " ";
		}
		text = text.Substring(0, text.Length - 1);
		return text;
	}

	private Rect DisplayCenteredLabel(float x, float y, string text, Color color, float fontSize)
	{
		return this.DisplayLabel(x, y, text, color, fontSize, TextAnchor.MiddleCenter, true, true, false, 0f, false, false);
	}

	private Rect DisplayLeftAlignedLabel(float x, float y, string text, Color color, float fontSize)
	{
		return this.DisplayLabel(x, y, text, color, fontSize, TextAnchor.MiddleLeft, false, true, false, 0f, false, false);
	}

	/// <summary>
	/// Looks up the text with the translator prefix and falls back to the key itself. Without word
	/// wrap the width is the text's natural maximum width. Anchors and centering move the rect so
	/// that x,y acts as the anchor point. Returns the rect that was used, so callers can stack
	/// labels.
	/// </summary>
	private Rect DisplayLabel(float x, float y, string text, Color color, float fontSize, TextAnchor textAnchor, bool xCentered, bool yCentered, bool wordWrap = false, float wordWrapWidth = 0f, bool showBackground = false, bool isBold = false)
	{
		string nonDevText = PosTranslator.GetValue(PosMoeInsetAnalysis2.translatorPrefix + text, text);
		GUIContent gUIContent = new GUIContent(nonDevText);
		GUIStyle gUIStyle = new GUIStyle();
		gUIStyle.alignment = textAnchor;
		gUIStyle.normal.textColor = color;
		// Font sizes are in layout units and rounded up after scaling, so they never drop to zero
		// at small scales.
		this.interfaceFont.ForSize(gUIStyle, Mathf.CeilToInt(fontSize * this.scaleFactor));
		gUIStyle.wordWrap = wordWrap;
		if (showBackground)
		{
			int num = Mathf.FloorToInt(5f * this.scaleFactor);
			gUIStyle.padding = new RectOffset(num, num, num, num);
		}
		if (isBold)
		{
			gUIStyle.fontStyle = FontStyle.Bold;
		}
		float num2 = 0f;
		float num3 = 0f;
		if (wordWrap)
		{
			num3 = wordWrapWidth;
		}
		else
		{
			gUIStyle.CalcMinMaxWidth(gUIContent, out num2, out num3);
		}
		float num4 = gUIStyle.CalcHeight(gUIContent, num3);
		if (xCentered)
		{
			x -= num3 / 2f;
		}
		if (yCentered)
		{
			y -= num4 / 2f;
		}
		if (textAnchor == TextAnchor.LowerRight || textAnchor == TextAnchor.MiddleRight || textAnchor == TextAnchor.UpperRight)
		{
			x -= num3;
		}
		if (textAnchor == TextAnchor.LowerLeft || textAnchor == TextAnchor.LowerCenter || textAnchor == TextAnchor.LowerRight)
		{
			y -= num4;
		}
		Rect rect = new Rect(x, y, num3, num4);
		if (showBackground)
		{
			this.textBackgroundTexture.SetPixel(0, 0, this.backgroundColor);
			this.textBackgroundTexture.Apply();
			GUI.DrawTexture(rect, this.textBackgroundTexture);
		}
		GUI.Label(rect, gUIContent, gUIStyle);
		return rect;
	}

	private string AddColon(string text)
	{
		return PosTranslator.GetValue(PosMoeInsetAnalysis2.translatorPrefix + text, text) + ":";
	}

	private string AddBulletAndCaps(string text)
	{
		return "• " + PosTranslator.GetValue(PosMoeInsetAnalysis2.translatorPrefix + text, text).ToUpper();
	}

	private string AllCaps(string text)
	{
		return PosTranslator.GetValue(PosMoeInsetAnalysis2.translatorPrefix + text, text).ToUpper();
	}

	private bool DisplayButton(Rect buttonRect, Texture2D button)
	{
		GUI.DrawTexture(buttonRect, button);
		return this.InterpretButton(buttonRect);
	}

	private bool DisplayButton(Rect buttonRect, Texture2D button, Vector2 offset)
	{
		GUI.DrawTexture(buttonRect, button);
		return this.InterpretButton(buttonRect, offset);
	}

	private bool InterpretButton(Rect buttonRect)
	{
		return this.InterpretButton(buttonRect, false, new Vector2(0f, 0f));
	}

	private bool InterpretButton(Rect buttonRect, bool isOverlay)
	{
		return this.InterpretButton(buttonRect, isOverlay, new Vector2(0f, 0f));
	}

	private bool InterpretButton(Rect buttonRect, Vector2 offset)
	{
		return this.InterpretButton(buttonRect, false, offset);
	}

	/// <summary>
	/// A button fires on mouse release only, and only once per event: setting usedEvent blocks
	/// every later button in the same OnGUI pass. Input is also ignored while a subroutine runs.
	/// </summary>
	private bool InterpretButton(Rect buttonRect, bool isOverlay, Vector2 offset)
	{
		bool result = false;
		Rect rect = new Rect(buttonRect.x + offset.x, buttonRect.y + offset.y, buttonRect.width, buttonRect.height);
		if (!this.waitingOnSubroutine && !this.usedEvent && rect.Contains(this.mousePos))
		{
			this.cursorManager.EnableHoverGUIFlag(base.gameObject);
			if (this.isMouseUp)
			{
				this.PlayAudioClip(this.generalClickSFX);
				result = true;
				this.usedEvent = true;
			}
		}
		return result;
	}

	/// <summary>
	/// Same as InterpretButton, but fires on mouse press instead of release.
	/// </summary>
	private bool InterpretButtonDown(Rect buttonRect, Vector2 offset)
	{
		bool result = false;
		Rect rect = new Rect(buttonRect.x + offset.x, buttonRect.y + offset.y, buttonRect.width, buttonRect.height);
		if (!this.waitingOnSubroutine && !this.usedEvent && rect.Contains(this.mousePos))
		{
			this.cursorManager.EnableHoverGUIFlag(base.gameObject);
			if (this.isMouseDown)
			{
				this.PlayAudioClip(this.generalClickSFX);
				result = true;
				this.usedEvent = true;
			}
		}
		return result;
	}

	private Rect DisplayCenteredTexture(Texture2D texture, float x, float y)
	{
		float width = (float)texture.width * this.scaleFactor;
		float height = (float)texture.height * this.scaleFactor;
		Rect rect = new Rect(x - width / 2f, y - height / 2f, width, height);
		GUI.DrawTexture(rect, texture);
		return rect;
	}

	private Rect DisplayHorizontallyCenteredTexture(Texture2D texture, float x, float y)
	{
		float width = (float)texture.width * this.scaleFactor;
		float height = (float)texture.height * this.scaleFactor;
		Rect rect = new Rect(x - width / 2f, y, width, height);
		GUI.DrawTexture(rect, texture);
		return rect;
	}

	private Rect DisplayVerticallyCenteredTexture(Texture2D texture, float x, float y)
	{
		float width = (float)texture.width * this.scaleFactor;
		float height = (float)texture.height * this.scaleFactor;
		Rect rect = new Rect(x, y - height / 2f, width, height);
		GUI.DrawTexture(rect, texture);
		return rect;
	}

	private Rect DisplayOffsetTexture(Texture2D texture, float x, float y)
	{
		float width = (float)texture.width * this.scaleFactor;
		float height = (float)texture.height * this.scaleFactor;
		Rect rect = new Rect(x, y, width, height);
		GUI.DrawTexture(rect, texture);
		return rect;
	}

	/// <summary>
	/// Input stays blocked until the interface manager triggers the ReturnAction. If no manager is
	/// present or the name is empty, nothing runs and input is not blocked.
	/// </summary>
	private void CallSubroutine(string subroutineName)
	{
		IInterfaceManager interfaceManager = LogicManager.InterfaceManager;
		if (interfaceManager != null && subroutineName != null && subroutineName != string.Empty)
		{
			this.waitingOnSubroutine = true;
			this.usedEvent = true;
			interfaceManager.CallSubroutine(subroutineName, new PosMoeInsetAnalysis2.ReturnAction(this));
		}
	}

	/// <summary>
	/// The global skin styles are changed only around BeginScrollView and restored right after, so
	/// other GUI layers keep the default scrollbar.
	/// </summary>
	private void SetScrollbarStyle()
	{
		this.oldVerticalScrollbarStyle = new GUIStyle(GUI.skin.verticalScrollbar);
		this.oldVerticalScrollbarThumbStyle = new GUIStyle(GUI.skin.verticalScrollbarThumb);
		GUI.skin.verticalScrollbar.normal.background = this.scrollBarTexture;
		GUI.skin.verticalScrollbar.fixedWidth = (float)this.scrollBarTexture.width * this.scaleFactor;
		GUI.skin.verticalScrollbarThumb.normal.background = this.scrollThumbTexture;
		GUI.skin.verticalScrollbarThumb.fixedWidth = (float)this.scrollThumbTexture.width * this.scaleFactor;
	}

	private void UnsetScrollbarStyle()
	{
		GUI.skin.verticalScrollbar = this.oldVerticalScrollbarStyle;
		GUI.skin.verticalScrollbarThumb = this.oldVerticalScrollbarThumbStyle;
	}

	/// <summary>
	/// The line is marked as viewed even when no translation exists, so a missing key is never
	/// looked up again. Tutorials turned off in prefs are not marked, so they can still appear
	/// later.
	/// </summary>
	public void ShowTutorial(string lineID)
	{
		lineID = PosMoeInsetAnalysis2.translatorPrefix + lineID;
		PosMoeSaveElementsObject saveElements = (LogicManager.InterfaceManager.CustomSaveElements as PosMoeSaveElements).SaveElements;
		if (PosPrefsManager.GetGameplayTutorials() && !saveElements.viewedTutorials.Contains(lineID))
		{
			saveElements.viewedTutorials.Add(lineID);
			if (PosTranslator.HasKey(lineID))
			{
				this.currentTutorialLineID = lineID;
				LogicManager.InterfaceManager.Caption.Display(this.currentTutorialLineID, "Tutorial: " + PosTranslator.GetValue(this.currentTutorialLineID), Color.yellow, false, 0f, true);
			}
		}
	}

	public void HideCurrentTutorial()
	{
		if (this.currentTutorialLineID != null)
		{
			LogicManager.InterfaceManager.Caption.Hide(this.currentTutorialLineID);
			this.currentTutorialLineID = null;
		}
	}

	private class AnalysisHotspot
	{
		public AnalysisHotspot()
		{
		}

		public string DataPoint;

		public List<int> CorrectChoices;

		public Vector2 Position;

		public Texture2D Image;
	}

	private class ReturnAction : IAction
	{
		public ReturnAction(PosMoeInsetAnalysis2 parent)
		{
			this.parent = parent;
		}

		public string Name { get; set; }

		public string ScriptName { get; set; }

		public void Trigger()
		{
			this.parent.waitingOnSubroutine = false;
		}

		private PosMoeInsetAnalysis2 parent;
	}
}
