/*
 * A disposable, named and typed cursor with normal, hover and active textures and a hot spot,
 * drawn from mouse position, state flags and hover text.
 */
using System;

using UnityEngine;

namespace Phoenix.Ui
{
	public interface ICursor : IDisposable
	{
		string Name
		{
			get;
		}
		
		string Type
		{
			get;
		}
		
		Texture2D Normal
		{
			get;
		}
		
		Texture2D Hover
		{
			get;
		}
		
		Texture2D Active
		{
			get;
		}
		
		Vector2 HotSpot
		{
			get;
		}
		
		void Draw(Vector3 inputMousePos, bool isHover, bool isActive, string hoverText);
		Rect DrawRectForPosition(Vector2 mp);
	}
}
