/*
 * Two value structs precompute screen rectangles for immediate-mode GUI drawing. Setup runs the
 * layout through the matrix with PosUI.MultiplyRect and stores the result, and Draw paints the
 * stored rect later, so Setup must run again whenever the layout changes. LabelElement also
 * measures its text with its style to size and anchor the label, and keeps a separate, enlarged
 * hit rectangle.
 */
using UnityEngine;

namespace Phoenix.Ui
{
	public struct TexturedElement
	{
		public Texture tex;
		public Rect rect;

		public void Setup(Matrix4x4 m, Rect r, Texture tex)
		{
			this.rect = PosUI.MultiplyRect(m, r);
			this.tex = tex;
		}

		public void Setup(Matrix4x4 m, Vector2 center, Texture tex)
		{
			// Centers the texture at its native pixel size; e.g. a 64x32 texture at center
			// (100,50) gives rect (68,34,64,32) before the matrix is applied.
			Rect r = new Rect(center.x - (float)tex.width / 2f, center.y - (float)tex.height / 2f, (float)tex.width, (float)tex.height);
			this.rect = PosUI.MultiplyRect(m, r);
			this.tex = tex;
		}

		public void Setup(Matrix4x4 m, Vector2 center, Vector2 size, Texture tex)
		{
			Rect r = new Rect(center.x - size.x / 2f, center.y - size.y / 2f, size.x, size.y);
			this.rect = PosUI.MultiplyRect(m, r);
			this.tex = tex;
		}

		public void Draw()
		{
			GUI.DrawTexture(this.rect, this.tex);
		}
	}

	public struct LabelElement
	{
		public GUIContent textContent;
		public Rect rect;
		public Rect hitRect;
		public GUIStyle textStyle;

		public void Setup(Matrix4x4 m, float x, float y, GUIContent textContent, GUIStyle textStyle, bool xCentered = false, bool yCentered = false, Rect offset = new Rect())
		{
			this.textContent = textContent;
			this.textStyle = textStyle;
			float minWidth = 0f;
			float maxWidth = 0f;
			// The single-line maximum width becomes the label width, so the text is measured
			// unwrapped.
			textStyle.CalcMinMaxWidth(textContent, out minWidth, out maxWidth);
			float height = textStyle.CalcHeight(textContent, maxWidth);
			// Only the anchor point goes through the matrix; width and height stay in style units,
			// unlike TexturedElement, which transforms the whole rect.
			Vector3 anchorPoint = m.MultiplyPoint(new Vector3(x, y));
			// Explicit centering overrides the style alignment; otherwise right-aligned styles put
			// the anchor on the label's right edge and lower-aligned styles put it on the bottom
			// edge.
			if (xCentered)
			{
				anchorPoint.x -= maxWidth / 2f;
			}
			else if ((textStyle.alignment == TextAnchor.UpperRight || textStyle.alignment == TextAnchor.MiddleRight || textStyle.alignment == TextAnchor.LowerRight))
			{
				anchorPoint.x -= maxWidth;
			}
			if (yCentered)
			{
				anchorPoint.y -= height / 2f;
			}
			else if ((textStyle.alignment == TextAnchor.LowerLeft || textStyle.alignment == TextAnchor.LowerCenter || textStyle.alignment == TextAnchor.LowerRight))
			{
				anchorPoint.y -= height;
			}
			this.rect = new Rect(anchorPoint.x, anchorPoint.y, maxWidth, height);
			// hitRect is rect with offset.x and offset.y subtracted from its origin and
			// offset.width and offset.height added to its size; e.g. offset (5,5,10,10) grows it
			// by 5 on every side.
			this.hitRect = this.rect;
			this.hitRect.x -= offset.x;
			this.hitRect.y -= offset.y;
			this.hitRect.width += offset.width;
			this.hitRect.height += offset.height;
		}

		public void Draw()
		{
			GUI.Label(this.rect, this.textContent, this.textStyle);
		}
	}
}
