/*
 * Full-screen notes editor drawn with immediate-mode GUI on a white background. Each pass first
 * draws an editable text area in white text, so on the white background only its black caret
 * shows. It then redraws the same text in black at the same scroll position, with the vertical
 * scrollbar style removed, so the visible layer lines up over the edit layer. Textures and styles
 * are built on the first GUI pass, and a left click anywhere on the screen focuses the editable
 * area.
 */
using UnityEngine;

public class PosConversationTool : MonoBehaviour
{
    bool isInitialized;
    Texture2D backgroundTexture;
    Font interfaceFont;
    GUIStyle actualTextStyle;
    GUIStyle normalTextStyle;
    string notesContent;
    Vector2 notesScrollbarPosition;
    Vector2 notesLastCaretPosition;
    Color originalCaretColor;
    GUIStyle verticalScrollbar;

    void SetTextures()
    {
        // A 1x1 white texture stretched over the screen forms the background.
        backgroundTexture = new Texture2D(1, 1);
        backgroundTexture.wrapMode = TextureWrapMode.Repeat;
        backgroundTexture.SetPixel(0, 0, Color.white);
        backgroundTexture.Apply();

        interfaceFont = Resources.Load("Fonts/Nunito-Regular", typeof(Font)) as Font;
        actualTextStyle = new GUIStyle();
        actualTextStyle.font = interfaceFont;
        actualTextStyle.normal.textColor = Color.white;
        actualTextStyle.fontSize = 18;
        actualTextStyle.wordWrap = true;

        // The copy differs only in text colour: black for the visible layer, white for the edit
        // layer.
        normalTextStyle = new GUIStyle(actualTextStyle);
        normalTextStyle.normal.textColor = Color.black;

        notesContent = string.Empty;
    }

    public void OnGUI()
    {
        if (!this.isInitialized)
        {
            this.SetTextures();
            this.isInitialized = true;
        }

        var backgroundRect = new Rect(0, 0, Screen.width, Screen.height);
        GUI.DrawTexture(backgroundRect, this.backgroundTexture);

        this.DrawNotesScreen(backgroundRect);
        this.ColorNotesScreen(backgroundRect);

        if (PosGuiLayers.IsLeftMouseUp(true) && backgroundRect.Contains(Event.current.mousePosition))
        {
            GUI.FocusControl("NotesBackgroundArea");
        }
    }

    void DrawNotesScreen(Rect notesBackgroundRect)
    {
        // The width leaves room for the scrollbar thumb plus 5 px. Content height is at least one
        // line, measured with a single "O".
        var textWidth = notesBackgroundRect.width - (GUI.skin.verticalScrollbarThumb.fixedWidth + 5);
        var lineHeight = this.actualTextStyle.CalcHeight(new GUIContent("O"), textWidth);
        var textHeight = Mathf.Max(lineHeight, this.actualTextStyle.CalcHeight(new GUIContent(this.notesContent), textWidth));
        var notesContentRect = new Rect(0, 0, textWidth, textHeight);

        this.SetHiddenTextAreaSkin();
        // Input scrolling is applied first. If BeginScrollView then reports a different position,
        // such as from a scrollbar drag, that position is kept for this pass.
        this.notesScrollbarPosition = PosGuiLayers.ScrollFromInput(notesBackgroundRect, this.notesScrollbarPosition, notesContentRect.height);
        var newScrollbarPosition = GUI.BeginScrollView(notesBackgroundRect, this.notesScrollbarPosition, notesContentRect);
        if (!this.notesScrollbarPosition.Equals(newScrollbarPosition))
        {
            this.notesScrollbarPosition = newScrollbarPosition;
        }
        else
        {
            // When the view was not scrolled, the text editor that holds keyboard focus is used to
            // keep the caret in view.
            var caret = GUIUtility.GetStateObject(typeof(TextEditor), GUIUtility.keyboardControl) as TextEditor;
            if (caret != null)
            {
                var caretPosition = caret.graphicalCursorPos;
                if (!this.notesLastCaretPosition.Equals(caretPosition))
                {
                    // keyboard events force the view to follow the caret
                    if (Event.current.isKey)
                    {
                        // caret is higher than the current view
                        if (caretPosition.y - this.notesScrollbarPosition.y < 0)
                        {
                            this.notesScrollbarPosition = new Vector2(0, caretPosition.y);
                        }

                        // caret is lower than the current view
                        else if (caretPosition.y - this.notesScrollbarPosition.y + lineHeight > notesBackgroundRect.height)
                        {
                            // Example: view height 600, line height 24, caret at y 700 and scroll
                            // 0. Since 700 + 24 > 600, the scroll becomes 124, which puts the
                            // caret's line at the bottom edge.
                            this.notesScrollbarPosition = new Vector2(0, caretPosition.y - notesBackgroundRect.height + lineHeight);
                        }

                        // The last caret position updates only on key events, so caret moves from
                        // the mouse are compared against the older position.
                        this.notesLastCaretPosition = caretPosition;
                    }
                }
            }
        }

        GUI.SetNextControlName("NotesBackgroundArea");
        var newText = GUI.TextArea(notesContentRect, this.notesContent, this.actualTextStyle);
        if (!newText.Equals(this.notesContent))
        {
            this.notesContent = newText;
        }

        GUI.EndScrollView();
        this.UnsetHiddenTextAreaSkin();
    }

    void FormatNotes(string newNotesContent)
    {
        notesContent = newNotesContent;
    }

    void ColorNotesScreen(Rect notesBackgroundRect)
    {
        var textWidth = notesBackgroundRect.width - (GUI.skin.verticalScrollbarThumb.fixedWidth + 5);
        var lineHeight = this.actualTextStyle.CalcHeight(new GUIContent("O"), textWidth);
        var textHeight = Mathf.Max(lineHeight, this.actualTextStyle.CalcHeight(new GUIContent(this.notesContent), textWidth));
        var notesContentRect = new Rect(0, 0, textWidth, textHeight);

        this.SetTextAreaSkin();
        GUI.BeginScrollView(notesBackgroundRect, this.notesScrollbarPosition, notesContentRect);
        // Uses the same rect and scroll position as the edit layer so the text lines up. The
        // return value is ignored, so any edits to this field are discarded.
        GUI.TextField(notesContentRect, this.notesContent, this.normalTextStyle);
        GUI.EndScrollView();
        this.UnsetTextAreaSkin();
    }

    void SetHiddenTextAreaSkin()
    {
        // The caret colour is saved here and put back by the matching Unset call, which must run
        // in the same pass.
        this.originalCaretColor = GUI.skin.settings.cursorColor;
        GUI.skin.settings.cursorColor = Color.black;
    }

    void UnsetHiddenTextAreaSkin()
    {
        GUI.skin.settings.cursorColor = this.originalCaretColor;
    }

    void SetTextAreaSkin()
    {
        this.originalCaretColor = GUI.skin.settings.cursorColor;
        GUI.skin.settings.cursorColor = Color.white;

        this.verticalScrollbar = GUI.skin.verticalScrollbar;
        // The scrollbar style is saved and then removed, which hides the overlay view's vertical
        // scrollbar until UnsetTextAreaSkin restores it.
        GUI.skin.verticalScrollbar = GUIStyle.none;
    }

    void UnsetTextAreaSkin()
    {
        GUI.skin.settings.cursorColor = this.originalCaretColor;
        GUI.skin.verticalScrollbar = this.verticalScrollbar;
    }
}
