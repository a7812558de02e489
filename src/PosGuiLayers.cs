/*
 * Holds global GUI and input state for the game, along with a set of static helpers. Nested
 * counters keep the busy and GUI-off flags set until every sequence that raised them has ended.
 * The busy flag also turns off screen sleep, and it blocks the menu, save, load and hotspot
 * triggers. Mouse hover checks are throttled and cached, and they pick the topmost enabled
 * GUIElement before falling back to a physics raycast. ClickUpdate reuses that hit test at
 * clickedPos to activate a PosClickableObject. Other helpers capture, scale and reload PNG
 * thumbnails, build and draw border textures, clamp rotations, sanitize filenames and find the
 * player root.
 */
using UnityEngine;
using System.IO;
using System.Collections.Generic;

public class PosGuiLayers
{
    public static bool IsSteamVersion = false;
    public static bool IsSteamDebug = false;
    public static bool IsDebug = false;
    public static bool HideExternalLinks = false;

    /// <summary>
    /// The backing field for IsBusy, whose setter also changes screen sleep, so callers should
    /// assign IsBusy rather than this field.
    /// </summary>
    private static bool isBusy = false;
    public static bool CharacterPathClick { get; set; }

    static PosGuiLayers()
    {
        // AudioMultiplier starts at 1, so audio is unscaled until something changes it.
        AudioMultiplier = 1f;
    }

    public static bool IsBusy
    {
        get
        {
            return isBusy;
        }
        set
        {
            isBusy = value;

            // While busy, the screen never sleeps; clearing the flag hands sleep back to the
            // system setting.
            if (isBusy)
            {
                // Turn off screen sleep since busy state is set
                Screen.sleepTimeout = SleepTimeout.NeverSleep;
            }
            else
            {
                // Turn on screen sleep since busy state reset
                Screen.sleepTimeout = SleepTimeout.SystemSetting;
            }
        }
    }

    public static bool IsGUIOff { get; set; }
    public static bool HideOverlayGUI { get; set; }
    public static bool HotspotTriggerOverride { get; set; }
    public static bool HotspotTriggerOverride2 { get; set; }
    public static bool DisableHotspotButton { get; set; }
    public static bool NoWalking { get; set; }
    public static bool ExtraSequencePlaying { get; set; }
    public static bool SpecialSelectionMode { get; set; }
    public static bool IsSavingDisabled { get; set; }
    public static float AudioMultiplier { get; set; }

    public static GameObject lastClickedObject;
    public static int CurrentBusySequences { get; protected set; }
    public static int CurrentGUIOffSequences { get; protected set; }
    public static bool SkippingGameEvent { get; set; }

    /// <summary>
    /// This is resolved once at type initialization and is used to exclude the Ignore Raycast layer
    /// from both hit testing and viewability checks.
    /// </summary>
    private static int ignoreRaycastLayer = LayerMask.NameToLayer("Ignore Raycast");

    public static void IncrementBusySequenceCounter()
    {
        // Each increment needs a matching decrement, and IsBusy clears only when the count returns
        // to zero. For example, two increments and one decrement leave the count at 1 and the flag
        // still set.
        CurrentBusySequences++;
        IsBusy = true;
    }

    public static void DecrementBusySequenceCounter()
    {
        CurrentBusySequences--;

        // Extra decrements clamp at zero, so an unmatched call cannot push the count negative and
        // swallow a later increment.
        if (CurrentBusySequences < 0)
        {
            CurrentBusySequences = 0;
        }

        if (CurrentBusySequences == 0)
        {
            IsBusy = false;
        }
    }

    public static void ResetBusySequenceCounter()
    {
        // Forces the flag off regardless of how many sequences are still counted.
        CurrentBusySequences = 0;
        IsBusy = false;
    }

    public static void IncrementGUIOffCounter()
    {
        // Uses the same nesting rule as the busy counter, with IsGUIOff clearing only when the
        // last GUI-off sequence ends.
        CurrentGUIOffSequences++;
        IsGUIOff = true;
    }

    public static void DecrementGUIOffCounter()
    {
        CurrentGUIOffSequences--;

        if (CurrentGUIOffSequences < 0)
        {
            CurrentGUIOffSequences = 0;
        }

        if (CurrentGUIOffSequences == 0)
        {
            IsGUIOff = false;
        }
    }

    public static void ResetGUIOffCounter()
    {
        CurrentGUIOffSequences = 0;
        IsGUIOff = false;
    }

    /// <summary>
    /// Same as the two-argument overload, with isPermanent true.
    /// </summary>
    public static T CreateGUILayer<T>(string name) where T : Component
    {
        return CreateGUILayer<T>(name, true);
    }

    public static T CreateGUILayer<T>(string name, bool isPermanent) where T : Component
    {
        // A shared "Gameplay" root is found or created and is kept across scene loads.
        GameObject gameplay = GameObject.Find("Gameplay");
        if (gameplay == null)
        {
            gameplay = new GameObject("Gameplay");
            GameObject.DontDestroyOnLoad(gameplay);
        }
        GameObject go = new GameObject(name);

        // Permanent layers persist across loads and are parented under Gameplay. Non-permanent
        // ones stay at the scene root and are destroyed with the scene.
        if (isPermanent)
        {
            // Make sure the Gameplay GameObject is a permanent fixture
            GameObject.DontDestroyOnLoad(go);
            go.transform.parent = gameplay.transform;
        }

        return go.AddComponent<T>();
    }

    public static int ClickCount { get; set; }

    private static bool ContainsMousePos(GUIElement guiElement, Vector3 mousePos)
    {
        var rect = guiElement.GetScreenRect();

        // Maps the element's screen rect into the main camera's viewport rect. For example, with a
        // camera rect at x 0.1 and width 0.8 on a 1000-pixel-wide screen, an element at x 100 with
        // width 200 becomes left 180 and width 160.
        var left = rect.x * Camera.main.rect.width + Camera.main.rect.x * Screen.width;
        var top = rect.y * Camera.main.rect.height + Camera.main.rect.y * Screen.height;
        var width = rect.width * Camera.main.rect.width;
        var height = rect.height * Camera.main.rect.height;

        var rightRect = new Rect(left, top, width, height);

        return rightRect.Contains(mousePos);
    }

    private static GUIElement HitTest(Vector3 mousePos)
    {
        // Among enabled elements on a viewable layer that contain the point, the one with the
        // largest local z wins; null means nothing was hit.
        float biggestZ = float.MinValue;
        GUIElement biggest = null;
        var allGUI = Object.FindObjectsOfType(typeof(GUIElement));
        foreach (var o in allGUI)
        {
            var guiElement = o as GUIElement;
            if (guiElement.enabled && IsOnViewableLayer(guiElement.gameObject))
            {
                if (guiElement.transform.localPosition.z > biggestZ && ContainsMousePos(guiElement, mousePos))
                {
                    biggest = guiElement;
                    biggestZ = guiElement.transform.localPosition.z;
                }
            }
        }
        return biggest;
    }

    private static float lastHitTestTime = 0;
    private static GUIElement lastFoundElement;
    private static Transform lastFoundTransform;
    private static Plane viewportPlane = new Plane();
    private static Camera lastViewportCamera = null;
    private static float lastFOV = -1;

    public static Vector3 clickedPos = Vector3.zero;

    private static void UpdateMouseHover(bool forceRefresh)
    {
        // Hit tests run at most once every 0.017 seconds of real time unless forced, and the
        // results are cached in lastFoundElement and lastFoundTransform.
        if (forceRefresh || Time.realtimeSinceStartup - lastHitTestTime > 0.017f)    // Run at 60fps
        {
            lastHitTestTime = Time.realtimeSinceStartup;
            // Both caches are cleared first, and an early return after a GUI hit leaves the
            // transform null, so at most one of the two is ever set.
            lastFoundElement = null;
            lastFoundTransform = null;
            var mousePos = Input.mousePosition;

            if (forceRefresh)
            {
                // A forced refresh tests the stored click position instead of the live mouse
                // position.
                mousePos = clickedPos;
            }

            var foundGUIElement = HitTest(mousePos);
            if (foundGUIElement != null)
            {
                if (IsLeftMouseDown(false))
                {
                    Debug.Log("Clicked on: " + foundGUIElement.name);
                }
                lastFoundElement = foundGUIElement;
                return;
            }

            // Hit test the scene
            Ray mouseRay = Camera.main.ScreenPointToRay(mousePos);
            RaycastHit info;
            // The raycast uses the camera's culling mask minus Ignore Raycast. When nothing is
            // hit, info keeps its default, so its transform is null.
            Physics.Raycast(mouseRay, out info, Camera.main.farClipPlane, Camera.main.cullingMask & ~(1 << ignoreRaycastLayer));
            lastFoundTransform = info.transform;

            if (lastFoundTransform != null && IsLeftMouseDown(false))
            {
                Debug.Log("Clicked on: " + lastFoundTransform.name);
            }
        }
    }

    public static void ClickUpdate()
    {
        // Forces a fresh hit test at clickedPos, so the caller sets clickedPos before calling
        // this.
        UpdateMouseHover(true);

        PosClickableObject pco = null;
        if (lastFoundElement != null)
        {
            pco = lastFoundElement.gameObject.GetComponent<PosClickableObject>();
        }
        if (lastFoundTransform != null)
        {
            pco = lastFoundTransform.gameObject.GetComponent<PosClickableObject>();
        }
        if (pco != null)
        {
            Debug.Log("Activated: " + pco.gameObject.name);
            lastClickedObject = pco.gameObject;
            // The component's Update is called directly, outside Unity's normal update loop, after
            // lastClickedObject is recorded.
            pco.Update();
        }
    }

    public static bool IsMouseHover(GameObject gameObject)
    {
        UpdateMouseHover(false);

        // A GUI hit takes priority; only when there is none is the object's transform compared
        // with the raycast result.
        if (lastFoundElement != null)
        {
            return lastFoundElement == gameObject.GetComponent<GUIElement>();
        }
        else if (lastFoundTransform != null)
        {
            return lastFoundTransform == gameObject.transform;
        }

        return false;
    }

    public static bool IsLeftMouseUp(bool onGUICall = true)
    {
        // With onGUICall true, this reads Event.current and so only works inside OnGUI. With
        // false, it reads the frame-based Input state instead.
        if (onGUICall)
        {
            return (Event.current != null && Event.current.isMouse && Event.current.button == 0 && Event.current.type == EventType.mouseUp);
        }
        else
        {
            return (Input.GetMouseButtonUp(0));
        }
    }

    public static bool IsRightMouseUp(bool onGUICall)
    {
        if (onGUICall)
        {
            return (Event.current != null && Event.current.isMouse && Event.current.button == 1 && Event.current.type == EventType.mouseUp);
        }
        else
        {
            return (Input.GetMouseButtonUp(1));
        }
    }

    public static bool IsLeftMouseDown(bool onGUICall = true)
    {
        if (onGUICall)
        {
            return (Event.current != null && Event.current.isMouse && Event.current.button == 0 && Event.current.type == EventType.mouseDown);
        }
        else
        {
            return (Input.GetMouseButtonDown(0));
        }
    }

    public static bool IsLeftMouseHeldDown(bool onGUICall = true)
    {
        if (onGUICall)
        {
            // In OnGUI, a missing or already-used event reports not held. Otherwise, and outside
            // OnGUI, the Input button state decides.
            if (Event.current == null || Event.current.type == EventType.used)
            {
                return false;
            }
        }
        return Input.GetMouseButton(0);
    }

    public static bool CheckHotspotTrigger()
    {
        // The hotspot key is ignored while busy or while the overlay GUI is hidden.
        if (IsBusy || PosGuiLayers.HideOverlayGUI)
            return false;
        else if (Input.GetKey(KeyCode.Space))
            return true;
        else
            return false;
    }

    public static bool CheckMainMenuTriggerOnUpdate(bool calledFromSplashScene = false)
    {
        // If the game is busy already, don't pull up the menu
        // OR
        // 'calledFromSplashScene' is not true and if we are explicitly hiding GUI, don't allow the menu pull up
        if (IsBusy || (!calledFromSplashScene && HideOverlayGUI))
        {
            // The splash scene may open the menu even when the overlay is hidden, but a busy state
            // always blocks it.
            return false;
        }

        return (Input.GetKeyUp(KeyCode.Escape));
    }

    public static bool CheckMainMenuTrigger()
    {
        if (IsBusy || PosGuiLayers.HideOverlayGUI)
            return false;
        else
        {
            // Event.current is read directly, so this and the save and load checks need to run
            // inside OnGUI, where a current event exists.
            Event e = Event.current;
            if (e.isKey && e.type == EventType.keyUp && e.keyCode == KeyCode.Escape)
                return true;
            else return false;
        }
    }

    public static bool CheckSaveTrigger()
    {
        // Saving also respects IsSavingDisabled, which the load check does not.
        if (IsBusy || PosGuiLayers.HideOverlayGUI || PosGuiLayers.IsSavingDisabled)
            return false;
        else
        {
            Event e = Event.current;
            if (e.isKey && e.type == EventType.keyUp && e.keyCode == KeyCode.F5)
                return true;
            else return false;
        }
    }

    public static bool CheckLoadTrigger()
    {
        if (IsBusy || PosGuiLayers.HideOverlayGUI)
            return false;
        else
        {
            Event e = Event.current;
            if (e.isKey && e.type == EventType.keyUp && e.keyCode == KeyCode.F7)
                return true;
            else return false;
        }
    }

    public static int GetClickCount()
    {
        return ClickCount;
    }

    public static bool RectsIntersect(Rect rect1, Rect rect2)
    {
        // The comparisons are inclusive, so rects that only touch along an edge count as
        // intersecting.
        return !( rect1.xMin > rect2.xMax || rect1.xMax < rect2.xMin || rect1.yMin > rect2.yMax || rect1.yMax < rect2.yMin );
    }

    public static bool TimeSpansIntersect(System.TimeSpan start1, System.TimeSpan duration1, System.TimeSpan start2, System.TimeSpan duration2)
    {
        // The check is inclusive, so a span that ends exactly when the other starts counts as
        // intersecting.
        return !( start1 > start2 + duration2 || start1 + duration1 < start2 );
    }

    public static bool IsOnViewableLayer(GameObject gameObject)
    {
        // This is true only when the object's layer is rendered by the main camera and is not
        // Ignore Raycast.
        return (Camera.main.cullingMask & ~(1 << ignoreRaycastLayer) & (1 << gameObject.layer)) != 0;
    }

    public static Plane GetViewportPlane()
    {
        // The plane is rebuilt only when Camera.main or its field of view changes. A null
        // lastViewportCamera is caught by the first comparison, so the second is never reached on
        // null.
        if (Camera.main != lastViewportCamera || lastViewportCamera.fieldOfView != lastFOV)
        {
            //Create viewport plane only when camera changes
            viewportPlane = new Plane(GetCamPoint(0, 1), GetCamPoint(0, 0), GetCamPoint(1, 0));
            lastViewportCamera = Camera.main;
            lastFOV = lastViewportCamera.fieldOfView;
        }

        return viewportPlane;
    }

    private static Vector3 GetCamPoint(float x, float y)
    {
        // Gives a world point on the near clip plane at a viewport position from 0 to 1.
        return Camera.main.ViewportToWorldPoint(new Vector3(x, y, Camera.main.nearClipPlane));
    }

    public static string RemoveInvalidFilenameCharacters(string filename)
    {
        // Null or empty input is returned unchanged. Otherwise every character in the combined
        // list is removed, and characters listed more than once are simply removed again with no
        // effect.
        if (!string.IsNullOrEmpty(filename))
        {
            List<char> s_invalidChars = new List<char>();
            s_invalidChars.AddRange(("\"#%&*/:<>?\\{|}~").ToCharArray());
            s_invalidChars.AddRange(Path.GetInvalidPathChars());
            s_invalidChars.AddRange(Path.GetInvalidFileNameChars());
            s_invalidChars.AddRange(new char[] { Path.PathSeparator, Path.AltDirectorySeparatorChar });

            for (int i = 0; i < s_invalidChars.Count; i++)
            {
                filename = filename.Replace(s_invalidChars[i].ToString(), string.Empty);
            }
        }

        return filename;
    }

    public static Texture2D TakeThumbnailedScreenshot(float size)
    {
        // ReadPixels copies the current render target, and size is a scale factor. For example,
        // 0.25 on a 1920 by 1080 screen gives a 480 by 270 texture.
        Texture2D screenCapture = new Texture2D(Screen.width, Screen.height);
        screenCapture.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
        screenCapture.Apply();
        Texture2D scaledCapture = ScaleTexture(screenCapture, (int)(Screen.width * size), (int)(Screen.height * size));
        Object.Destroy(screenCapture);
        return scaledCapture;
    }

    public static void TakeThumbnailedScreenshot(string screenshotPath, float size)
    {
        // FileMode.Create makes a new file or truncates an existing one, and the using block
        // closes it once the PNG is written.
        using (FileStream screenshot = new FileStream(screenshotPath, FileMode.Create))
        {
            TakeThumbnailedScreenshot(screenshot, size);
        }
    }

    public static void TakeThumbnailedScreenshot(Stream screenshot, float size)
    {
        Texture2D originalScreenCapture = new Texture2D(Screen.width, Screen.height);
        Texture2D screenCapture = null;
        // The finally block destroys the full-size capture even if reading or scaling throws.
        try
        {
            originalScreenCapture.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
            originalScreenCapture.Apply();
            screenCapture = ScaleTexture(originalScreenCapture, (int)(Screen.width * size), (int)(Screen.height * size));
        }
        finally
        {
            Object.Destroy(originalScreenCapture);
            originalScreenCapture = null;
        }

        try
        {
            byte[] pngBytes = screenCapture.EncodeToPNG();
            // The stream is written to but not closed; the caller keeps ownership of it.
            screenshot.Write(pngBytes, 0, pngBytes.Length);
        }
        finally
        {
            Object.Destroy(screenCapture);
            screenCapture = null;
        }
    }

    public static byte[] TakeThumbnailedScreenshotBytes(float size)
    {
        Texture2D originalScreenCapture = new Texture2D(Screen.width, Screen.height);
        Texture2D screenCapture = null;
        try
        {
            originalScreenCapture.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
            originalScreenCapture.Apply();
            screenCapture = ScaleTexture(originalScreenCapture, (int)(Screen.width * size), (int)(Screen.height * size));
        }
        finally
        {
            Object.Destroy(originalScreenCapture);
            originalScreenCapture = null;
        }

        try
        {
            byte[] pngBytes = screenCapture.EncodeToPNG();
            return pngBytes;
        }
        finally
        {
            Object.Destroy(screenCapture);
            screenCapture = null;
        }
    }

    private static Texture2D ScaleTexture(Texture2D source, int targetWidth, int targetHeight)
    {
        // The new texture has mipmaps and the source's format; GetPixels(0) gives targetWidth
        // times targetHeight colors for level 0.
        Texture2D texture = new Texture2D(targetWidth, targetHeight, source.format, true);
        Color[] colors = texture.GetPixels(0);

        // Both factors reduce to one over the target size, so each pixel samples the source at its
        // normalized position.
        float w = 1.0f / source.width * ((float)source.width / targetWidth);
        float h = 1.0f / source.height * ((float)source.height / targetHeight);

        for (int i = 0; i < colors.Length; i++)
        {
            // Pixel i maps to column i mod targetWidth and row i div targetWidth. For example,
            // with a target 4 wide, i = 6 samples u = 0.5 and v = 1/targetHeight with bilinear
            // filtering.
            colors[i] = source.GetPixelBilinear(w * ((float)i % targetWidth), h * Mathf.Floor(i / targetWidth));
        }

        texture.SetPixels(colors, 0);
        texture.Apply();
        return texture;
    }

    public static Texture2D LoadThumbnailedScreenshot(string screenshotPath)
    {
        byte[] pngBytes = File.ReadAllBytes(screenshotPath);
        // The 4 by 4 size is only a starting size, because LoadImage resizes the texture to the
        // PNG. Clamp wrapping stops edge samples from wrapping to the opposite side.
        Texture2D screenCapture = new Texture2D(4, 4);
        screenCapture.wrapMode = TextureWrapMode.Clamp;
        screenCapture.LoadImage(pngBytes);
        return screenCapture;
    }

    public static Texture2D LoadThumbnailedScreenshot(Stream stream)
    {
        // Stream.Read may return fewer bytes than asked, so reading loops until Length bytes
        // arrive; a stream that ends early returns 0 and stops the loop with the bytes read so far.
        int startIndex = 0;
        int remaining = (int)stream.Length;
        byte[] pngBytes = new byte[stream.Length];
        while (remaining != 0)
        {
            int currentRead = stream.Read(pngBytes, startIndex, remaining);
            if (currentRead == 0)
            {
                break;
            }
            startIndex += currentRead;
            remaining -= currentRead;
        }

        Texture2D screenCapture = new Texture2D(4, 4);
        screenCapture.wrapMode = TextureWrapMode.Clamp;
        screenCapture.LoadImage(pngBytes);
        return screenCapture;
    }

    public static Texture2D LoadThumbnailedScreenshot(byte[] imgBytes)
    {
        Texture2D screenCapture = new Texture2D(4, 4);
        screenCapture.wrapMode = TextureWrapMode.Clamp;
        screenCapture.LoadImage(imgBytes);
        return screenCapture;
    }

    public static void InitBorders(Color borderColor, int borderWidth, Texture2D nEdge, Texture2D sEdge, Texture2D wEdge, Texture2D eEdge, Texture2D nwCorner, Texture2D neCorner, Texture2D swCorner, Texture2D seCorner, int innerRadius, Color innerColor)
    {
        // totalRadius is the last pixel index of the band, inner part plus border. For example,
        // innerRadius 3 and borderWidth 2 give 4, so each texture needs at least 5 pixels along
        // the sides written.
        int totalRadius = borderWidth + innerRadius - 1;

        Color color;
        for (int i = 0; i < innerRadius + borderWidth; i++)
        {
            // The edge strips get innerRadius pixels of inner color followed by borderWidth pixels
            // of border color. The south and west strips write the same run mirrored.
            if (i < innerRadius)
            {
                color = innerColor;
            }
            else
            {
                color = borderColor;
            }

            nEdge.SetPixel(0, i, color);
            sEdge.SetPixel(0, totalRadius - i, color);
            wEdge.SetPixel(totalRadius - i, 0, color);
            eEdge.SetPixel(i, 0, color);

            for (int j = 0; j < innerRadius + borderWidth; j++)
            {
                // This is the pixel's distance from the corner's circle center; the cases below
                // split it into inner, blended, border, fading and transparent bands.
                float distFromCenter = Mathf.Sqrt(Mathf.Pow(i, 2) + Mathf.Pow(j, 2));

                if (distFromCenter <= innerRadius - 1)
                {
                    color = innerColor;
                }
                else if (distFromCenter >= innerRadius + borderWidth)
                {
                    color = new Color(0, 0, 0, 0);
                }
                else if (distFromCenter >= innerRadius && distFromCenter <= innerRadius + borderWidth - 1)
                {
                    color = borderColor;
                }
                else if (distFromCenter > innerRadius + borderWidth - 1)
                {
                    color = new Color(borderColor.r, borderColor.g, borderColor.b, 1f - (distFromCenter - ((float)innerRadius + borderWidth - 1)));
                }
                else
                {
                    // A distance between innerRadius minus 1 and innerRadius blends border over
                    // inner color. For example, 2.5 with innerRadius 3 gives the border an alpha
                    // of 0.5 over the inner color.
                    Color pixelColor = new Color(borderColor.r, borderColor.g, borderColor.b, 1f - ((float)innerRadius - distFromCenter));
                    float a = pixelColor.a;
                    float oneMinus = (1 - a);
                    color = new Color(pixelColor.r * a + innerColor.r * oneMinus, pixelColor.g * a + innerColor.g * oneMinus, pixelColor.b * a + innerColor.b * oneMinus, 1 - ((1 - pixelColor.a) * (1 - innerColor.a)));
                }

                // One computed quarter-circle is mirrored into all four corners by flipping x, y
                // or both around totalRadius.
                nwCorner.SetPixel(totalRadius - i, j, color);
                neCorner.SetPixel(i, j, color);
                swCorner.SetPixel(totalRadius - i, totalRadius - j, color);
                seCorner.SetPixel(i, totalRadius - j, color);
            }
        }

        // SetPixel changes take effect only after Apply, so every texture is applied once all
        // pixels are written.
        nEdge.Apply();
        sEdge.Apply();
        wEdge.Apply();
        eEdge.Apply();
        nwCorner.Apply();
        neCorner.Apply();
        swCorner.Apply();
        seCorner.Apply();
    }

    public static void DrawBorder(Texture2D nEdge, Texture2D sEdge, Texture2D wEdge, Texture2D eEdge, Rect centerRect, float borderWidth, bool hasRoundedCorners, Texture2D nwCorner, Texture2D neCorner, Texture2D swCorner, Texture2D seCorner)
    {
        // With rounded corners, the edges span only the center rect's sides and the four corner
        // textures fill the corner squares.
        if (hasRoundedCorners)
        {
            Rect northRect = new Rect(centerRect.x, centerRect.y - borderWidth, centerRect.width, borderWidth);
            Rect southRect = new Rect(centerRect.x, centerRect.y + centerRect.height, centerRect.width, borderWidth);
            Rect westRect = new Rect(centerRect.x - borderWidth, centerRect.y, borderWidth, centerRect.height);
            Rect eastRect = new Rect(centerRect.x + centerRect.width, centerRect.y, borderWidth, centerRect.height);

            GUI.DrawTexture(northRect, nEdge);
            GUI.DrawTexture(southRect, sEdge);
            GUI.DrawTexture(westRect, wEdge);
            GUI.DrawTexture(eastRect, eEdge);

            Rect northwestRect = new Rect(centerRect.x - borderWidth, centerRect.y - borderWidth, borderWidth, borderWidth);
            Rect northeastRect = new Rect(centerRect.x + centerRect.width, centerRect.y - borderWidth, borderWidth, borderWidth);
            Rect southwestRect = new Rect(centerRect.x - borderWidth, centerRect.y + centerRect.height, borderWidth, borderWidth);
            Rect southeastRect = new Rect(centerRect.x + centerRect.width, centerRect.y + centerRect.height, borderWidth, borderWidth);

            GUI.DrawTexture(northwestRect, nwCorner);
            GUI.DrawTexture(northeastRect, neCorner);
            GUI.DrawTexture(southwestRect, swCorner);
            GUI.DrawTexture(southeastRect, seCorner);
        }
        else
        {
            // Without rounded corners, the north and south strips are widened by borderWidth on
            // each side to cover the corners, and no corner textures are drawn.
            Rect northRect = new Rect(centerRect.x - borderWidth, centerRect.y - borderWidth, centerRect.width + borderWidth * 2, borderWidth);
            Rect southRect = new Rect(northRect.x, centerRect.y + centerRect.height, northRect.width, borderWidth);
            Rect westRect = new Rect(northRect.x, centerRect.y, borderWidth, centerRect.height);
            Rect eastRect = new Rect(centerRect.x + centerRect.width, centerRect.y, borderWidth, centerRect.height);

            GUI.DrawTexture(northRect, nEdge);
            GUI.DrawTexture(southRect, sEdge);
            GUI.DrawTexture(westRect, wEdge);
            GUI.DrawTexture(eastRect, eEdge);
        }
    }

    /// <summary>
    /// Moves a scroll pos based on input
    /// </summary>
    /// <param name="scrollWindow">The window to scroll in</param>
    /// <param name="scrollPos">The scrollable's scroll position</param>
    /// <param name="fullHeight">The full height of the overall content</param>
    /// <returns>A new scroll position</returns>
    public static Vector2 ScrollFromInput(Rect scrollWindow, Vector2 scrollPos, float fullHeight)
    {
        // The position comes from Event.current, so this runs inside OnGUI. The wheel moves the
        // view only while the mouse is over scrollWindow.
        Vector2 mousePos = Event.current.mousePosition;
        if (scrollWindow.Contains(mousePos))
        {
            float wheel = Input.GetAxis("Mouse ScrollWheel");
            if (wheel != 0.0f)
            {
                // Each wheel unit moves 200 pixels, clamped to between 0 and fullHeight. For
                // example, y 100 with wheel 0.1 becomes 80.
                scrollPos.y = Mathf.Min(Mathf.Max(0, scrollPos.y - wheel * 200), fullHeight);
            }
        }
        return scrollPos;
    }

    public static void ClampLocalRotation(Transform transform, Vector3 minRotation, Vector3 maxRotation)
    {
        // Each Euler axis is clamped on its own and then written back as a new local rotation.
        Vector3 euler = transform.localRotation.eulerAngles;

        euler.x = ClampAngle(euler.x, minRotation.x, maxRotation.x);
        euler.y = ClampAngle(euler.y, minRotation.y, maxRotation.y);
        euler.z = ClampAngle(euler.z, minRotation.z, maxRotation.z);

        transform.localRotation = Quaternion.Euler(euler);
    }

    private static float ClampAngle(float val, float min, float max)
    {
        val = NormalizeAngle(val);
        min = NormalizeAngle(min);
        max = NormalizeAngle(max);

        float maxPrime = max;

        // A range that crosses 0 degrees is unwrapped. For example, min -30 normalizes to 330 and
        // max 30 becomes 390, so the range is 330 to 390.
        if (max < min)
        {
            maxPrime = max + 360;
        }

        float valPrime = val;

        // Values below min are lifted by 360 to compare within the unwrapped range. For example,
        // 10 becomes 370, which is inside 330 to 390, so 10 is kept.
        if (val < min)
        {
            valPrime = val + 360;
        }

        if (min <= valPrime && valPrime <= maxPrime)
        {
            return val;
        }

        // Out-of-range angles snap to the nearer limit by shortest angular distance. For example,
        // 90 against limits 330 and 30 is 120 and 60 degrees away, so it becomes 30.
        float minDiff = Mathf.Abs(Mathf.DeltaAngle(val, min));
        float maxDiff = Mathf.Abs(Mathf.DeltaAngle(val, max));

        if (minDiff < maxDiff)
        {
            return NormalizeAngle(min);
        }
        else
        {
            return NormalizeAngle(max);
        }
    }

    private static float NormalizeAngle(float val)
    {
        // The result always lies in the range 0 up to but not including 360, so -30 becomes 330
        // and 370 becomes 10.
        while (val < 0)
        {
            val = val + 360;
        }

        while (val >= 360)
        {
            val = val - 360;
        }

        return val;
    }

    public static GameObject FindPlayer()
    {
        GameObject player = GameObject.FindGameObjectWithTag("Player");

        if (player == null)
        {
            return null;
        }
        // From the tagged object found, this climbs while the parent has the same tag, returning
        // the topmost such ancestor, or null when no object has the Player tag.
        while (player.transform.parent != null && player.transform.parent.tag == player.tag)
        {
            player = player.transform.parent.gameObject;
        }

        return player;
    }
}
