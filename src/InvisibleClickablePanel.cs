/*
 * A UI graphic that draws nothing but accepts every raycast, so it catches clicks.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class InvisibleClickablePanel : Graphic
{
	public override bool Raycast(Vector2 sp, Camera eventCamera)
	{
		return true;
	}
	
	protected override void OnFillVBO(List<UIVertex> vbo)
	{
	}
}
