/*
 * Drives a telescope view. On-screen arrows change declination and right ascension, which are
 * stored as global floats; the object's local rotation follows them, and readouts show hours or
 * degrees, minutes and seconds. Holding an arrow speeds up the movement. When the mouse is
 * released the readout snaps to whole minutes, and on mouse-up or the first GUI pass the stored
 * values are rounded to ten-minute steps and saved. VerifyLocation checks the current coordinates
 * against a constellation's box.
 */
using UnityEngine;
using System.Collections.Generic;
using Phoenix.Ui;

public class PosMoeTelescopePuzzle : MonoBehaviour
{
    public List<PosMoeTelescopePuzzleConstellation> constellations;

	/// <summary>
	/// Both fields are overwritten from the globals at the start of every OnGUI.
	/// </summary>
	public float RightAscension;
	public float Declination;
	public float MinDeclination = 20f; //Dec range affects game play boundries and should be enough to contain constellations.
	public float MaxDeclination = 87f;

    Texture2D arrowUpOn;
    Texture2D arrowDownOn;
    Texture2D arrowLeftOn;
    Texture2D arrowRightOn;
    Texture2D arrowUpOff;
    Texture2D arrowDownOff;
    Texture2D arrowLeftOff;
    Texture2D arrowRightOff;
	
	Color cyanColor = new Color(0.5529f, 0.9216f, 0.96078f, 1.0f);
    
    float allFontSize = 40f;

	string translatorPrefix = "GUI_Telescope_";

    UniversalFont interfaceFont;

    Camera childCamera;
    float scaleFactor;
	/// <summary>
	/// lastClickedTime is refreshed on every GUI call while the mouse is not held, so during a hold
	/// it marks when the press began and drives the speed-up.
	/// </summary>
	float lastClickedTime;
    /// <summary>
    /// isFirstTime makes the first GUI pass apply the stored rotation, then snap and save the
    /// coordinates even without a mouse-up.
    /// </summary>
    bool isFirstTime;
	
	void Start()
	{
        childCamera = gameObject.GetComponentInChildren<Camera>();
        isFirstTime = true;
    }

    void LateUpdate()
    {
    }

    void LoadTextures()
    {
        arrowUpOn = LoadTexture("Up_On");
        arrowDownOn = LoadTexture("Down_On");
        arrowLeftOn = LoadTexture("Left_On");
        arrowRightOn = LoadTexture("Right_On");
        arrowUpOff = LoadTexture("Up_Off");
        arrowDownOff = LoadTexture("Down_Off");
        arrowLeftOff = LoadTexture("Left_Off");
        arrowRightOff = LoadTexture("Right_Off");

        interfaceFont = new UniversalFont("Fonts/BaucherGotURWExt-Med");
    }

    private Texture2D LoadTexture(string textureName)
    {
        return Resources.Load("Interfaces/Telescope/Telescope_Arrow" + textureName, typeof(Texture2D)) as Texture2D;
    }

    public void OnGUI()
    {
        // Nothing is drawn or changed while the child camera is disabled.
        if (!childCamera.enabled)
            return;

        //instantiating here because if its in LateUpdate(), 
        //the variable will be null even though after the first run its not
        if (arrowUpOn == null)
            LoadTextures();

		// The globals are the source of truth, with defaults of 50 and 325 degrees when unset.
		Declination = PosScript.GetGlobalFloat("Telescope_Declination", 50f);
		RightAscension = PosScript.GetGlobalFloat("Telescope_RightAscension", 325f);

        if(isFirstTime)
        {
            transform.localRotation = Quaternion.Euler(new Vector3(360f - Declination, RightAscension, 0));
        }
        
        scaleFactor = PosUiFitter.GetXScaleFactor();

        Rect rct = PosUiFitter.GetGUIRect();
        Event evt = Event.current;
        Vector2 mousePos = evt.mousePosition;

        // At scale 1 with a GUI rect spanning y 0 to 1080, the up arrow sits at x 20, y 819, and
        // the down arrow at y 906. The left arrow sits at x 107, y 993, and the right arrow at x
        // 194, together forming a cross in the bottom-left corner.
        float length = 67 * scaleFactor;
        float border = 20 * scaleFactor;

        Rect arrowUpRect = new Rect(rct.x + border, rct.yMax - (3f * (length + border)), length, length);
        Rect arrowDownRect = new Rect(arrowUpRect.x, arrowUpRect.yMax + border, length, length);
        Rect arrowLeftRect = new Rect(rct.x + length + (2f * border), rct.yMax - length - border, length, length);
        Rect arrowRightRect = new Rect(arrowLeftRect.xMax + border, arrowLeftRect.y, length, length);			

        // Each arrow shows its On texture while the cursor is over it.
        if (arrowUpRect.Contains(mousePos))
            GUI.DrawTexture(arrowUpRect, arrowUpOn);
        else
            GUI.DrawTexture(arrowUpRect, arrowUpOff);
            
        if(arrowDownRect.Contains(mousePos))
            GUI.DrawTexture(arrowDownRect, arrowDownOn);
        else
            GUI.DrawTexture(arrowDownRect, arrowDownOff);
            
        if (arrowLeftRect.Contains(mousePos))
            GUI.DrawTexture(arrowLeftRect, arrowLeftOn);
        else
            GUI.DrawTexture(arrowLeftRect, arrowLeftOff);
            
        if(arrowRightRect.Contains(mousePos))
            GUI.DrawTexture(arrowRightRect, arrowRightOn);
        else
            GUI.DrawTexture(arrowRightRect, arrowRightOff);

		// Degrees become hours, which are floored into hours, minutes and seconds: 187.5 gives
		// 12.5 hours, shown as 12:30:00. Declination 50.25 splits into 50°, 15' and 0".
		float perc = RightAscension * 24f / 360f;
		
		int raH = Mathf.FloorToInt(perc);
		int raM = Mathf.FloorToInt((perc - raH) * 60f);
		int raS = Mathf.FloorToInt((perc - raH - (raM/60f)) * 3600f);
		
		int decD = Mathf.FloorToInt(Declination);
		int decM = Mathf.FloorToInt((Declination - decD) * 60f);
		int decS = Mathf.FloorToInt((Declination - decD - (decM/60f)) * 3600f);

        if (PosGuiLayers.IsLeftMouseHeldDown())
		{		
            bool needsSave = false;
            //The longer you dragg the faster it moves
            float powResult = Mathf.Clamp(Mathf.Pow(3f, (Time.realtimeSinceStartup - lastClickedTime)*5f), 40f, 500f );
            // powResult stays at 40 for about the first 0.67 s of a hold, then rises to its cap of
            // 500 at about 1.13 s. At 40, each GUI call moves declination by about 0.0111 degrees
            // and right ascension by about 0.0167. At 500 these become about 0.139 and 0.208.
            float mofUp = 0.000277777778f * powResult;
            float mofSide = (0.00416666667f * powResult) / 10;

            if (arrowUpRect.Contains(mousePos))
            {
                // Declination is clamped to MinDeclination..MaxDeclination, while right ascension
                // wraps around 0 and 360.
                Declination = Mathf.Clamp(Declination + mofUp, MinDeclination, MaxDeclination);
                needsSave = true;
            }
            else if(arrowDownRect.Contains(mousePos))
            {
                Declination = Mathf.Clamp(Declination - mofUp, MinDeclination, MaxDeclination);
                needsSave = true;
            }
            else if(arrowLeftRect.Contains(mousePos))
            {			
                RightAscension -= mofSide;
                if (RightAscension < 0) RightAscension += 360;
                needsSave = true;
            }
            else if(arrowRightRect.Contains(mousePos))
            {
                RightAscension += mofSide;
                if (RightAscension >= 360) RightAscension -= 360;
                needsSave = true;
            }
            // The globals are written only when an arrow was hit.
            if (needsSave)
            {
                PosScript.SetGlobalFloat("Telescope_Declination", Declination);
                PosScript.SetGlobalFloat("Telescope_RightAscension", RightAscension);
            }
		}
		else 
		{			
			lastClickedTime = Time.realtimeSinceStartup;

            if (raS < 30) raS = 0;//reset the clock back to zero if we are less than 30 seconds in
			else
			{
				// Rounding up carries into minutes and hours, so 12:59:40 becomes 13:00:00. These
				// snapped values change only the readout unless the block below saves them.
				raS = 0;
				raM++;
                if (raM > 59)
                {
                    raM -= 60;
                    raH++;
                    if (raH > 23) raH -= 24;
                }
			}
			
			if (decS < 30) decS = 0;//reset the compass back to zero if we are less than 30 arcseconds in
			else 
			{
				decS = 0;
				decM++;
				if (decM > 59)
				{
					decM -= 60;
					decD++;
					if (decD > 359) decD -= 360;
				}
			}
			
			if(PosGuiLayers.IsLeftMouseUp()|| isFirstTime)
			{
                isFirstTime = false;
                //Round the minutes coordinate to the nearest 10 minute of arc/time and recalculate the left overs
				float temp =  raM / 10f;
                // Mathf.Round sends halves to the even number, so 25 minutes gives 20 and 35 gives
                // 40. 56 rounds to 60 and carries, turning 21:56 into 22:00.
                temp = Mathf.Round(temp);
                raM = (int)(temp * 10);
                if (raM > 59)
                {
                    raM -= 60;
                    raH++;
                    if (raH > 23) raH -= 24;
                }

                //round the declination minutes to the nearest 10 minutes of arc and recalculate left over
                temp = decM / 10f;
                temp = Mathf.Round(temp);
                decM = (int)(temp * 10);
                if (decM > 59)
                {
                    decM -= 60;
                    decD++;
                    if (decD > 359) decD -= 360;
                }
				
				// The value is rebuilt from the snapped parts: 12 h 30 m gives perc 12.5 and right
				// ascension 187.5 degrees. Both values are saved, so the next OnGUI reads the
				// snapped position.
				perc = raS/3600f + raM/60f + raH;                
                RightAscension = perc * 360f / 24f;
				
				Declination = decS/3600f + decM/60f + decD;

                PosScript.SetGlobalFloat("Telescope_Declination", Declination);
                PosScript.SetGlobalFloat("Telescope_RightAscension", RightAscension);
			}
		}
		
        // Parts below 10 get a leading zero, so 9 h 5 m 0 s shows as 09:05:00. Each label is
        // placed from the rect returned by the one before, so the lines stack.
        string raStr = (raH < 10 ? "0" : string.Empty) + raH + ":" + (raM < 10 ? "0" : string.Empty) + raM + ":" + (raS < 10 ? "0" : string.Empty) + raS;
        Rect raRect = DisplayLabel(arrowUpRect.xMax + (3f * border), arrowUpRect.y - (3f * border), "RightAscension", cyanColor, allFontSize);
        Rect raResultsRect = DisplayLabel(raRect.x, raRect.yMax, raStr, cyanColor, allFontSize);

        string decStr = (decD < 10 ? "0" : string.Empty) + decD + "° " + (decM < 10 ? "0" : string.Empty) + decM + "' " + (decS < 10 ? "0" : string.Empty) + decS + "\"";
        Rect decRect = DisplayLabel(raResultsRect.x, raResultsRect.yMax + border, "Declination", cyanColor, allFontSize);
        DisplayLabel(decRect.x, decRect.yMax, decStr, cyanColor, allFontSize);
        
        // Applied after input so the view matches this call's values. The x angle 360 -
        // Declination (310 for 50) tilts by minus the declination, and the y angle turns by the
        // right ascension.
        transform.localRotation = Quaternion.Euler(new Vector3( (360-Declination), RightAscension, 0));
    }

    private Rect DisplayLabel(float x, float y, string text, Color color, float fontSize)
    {
        // The translation key is translatorPrefix plus the text, with the text itself as fallback,
        // so the same call serves captions and numeric readouts.
        string result = PosTranslator.GetValue(translatorPrefix + text, text);

        GUIContent myLabel = new GUIContent(result);
        GUIStyle expStyle = new GUIStyle();
        expStyle.alignment = TextAnchor.UpperLeft;
        expStyle.normal.textColor = color;

        interfaceFont.ForSize(expStyle, Mathf.CeilToInt(fontSize * scaleFactor));

        float minWidth = 0f;
        float maxWidth = 0f;
        // The width is the style's widest single-line width, and the height is computed for that
        // width.
        expStyle.CalcMinMaxWidth(myLabel, out minWidth, out maxWidth);
        float height = expStyle.CalcHeight(myLabel, maxWidth);

        Rect label = new Rect(x, y, maxWidth, height);
        GUI.Label(label, myLabel, expStyle);
        return label;
    }

	void RotateTelescope(string inX, string inY)
	{
		
	}
	
	public bool VerifyLocation(int inSlot)
	{
		bool ret = false;
		float decDeg = Declination;
		float raDeg = RightAscension;
		
		// An inclusive box test: location.x is the declination centre and location.y the right
		// ascension centre, each allowed plus or minus radius. Location (50, 325) with radius 5
		// accepts declination 45..55 and right ascension 320..330. inSlot must be a valid index
		// into constellations.
		if( decDeg >= constellations[ inSlot ].location.x - constellations[ inSlot ].radius && decDeg <= constellations[ inSlot ].location.x + constellations[ inSlot ].radius && 
			raDeg >= constellations[ inSlot ].location.y - constellations[ inSlot ].radius && raDeg <= constellations[ inSlot ].location.y + constellations[ inSlot ].radius)
		{
			ret = true;
		}
		
		return ret;
		
		
	}
	
}
