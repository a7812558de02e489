using UnityEngine;

namespace Phoenix.Ui
{
    /// <summary>
    /// UnivseralFont provides the reference for the various fonts needed by the interface
    /// framework
    /// </summary>
    public class UniversalFont
    {	
        // The actual font to render with
		protected Font font;
        #region Controller Methods

        /// <summary>
        /// Sets up the for text size specific font
        /// </summary>
        public UniversalFont(string fontName)
        {
			// Loaded once; the field is null if the resource is missing or is not a Font.
			font = Resources.Load(fontName, typeof(Font)) as Font;
        }

        /// <summary>
        /// Provides the font to use given some font size
        /// </summary>
        public Font ForSize(int size)
        {
            // The same font is returned for any size; size is ignored.
            return font;
        }

        /// <summary>
        /// Adjusts the given style to appropriately use fonts based on the size
        /// </summary>
        public void ForSize(GUIStyle style, int size)
        {
            style.font = font;
            style.fontSize = size;
        }
        
        public void Unload()
        {
            // Shared font asset: after unloading, other UniversalFont instances that use it lose
            // it too.
            if (font != null)
            {
                Resources.UnloadAsset(font);
            }
        }
        #endregion
    }
}
