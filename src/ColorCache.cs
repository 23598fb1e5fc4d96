/*
 * Holds a fixed palette of 20 random colours, drawn once at construction, so an index keeps the
 * same colour for the life of the object. For example, an index of -1 or 20 falls outside the
 * palette and returns blue.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ColorCache{

	/// <summary>
	/// 颜色
	/// </summary>
	private List<Color> colors;
	private int colorCout = 20;
	public ColorCache(){
		colors = new List<Color> ();
		for(int i=0;i<colorCout;i++){
			colors.Add(RandomColor());
		}
	}

	public Color GetColor(int num)
	{
		if (num >= 0 && num < colors.Count) {
			return colors [num];
		} else {
			return Color.blue;
		}
	
	}
	private Color RandomColor()
	{
		float x =UnityEngine.Random.Range(0f,1f);
		float y =UnityEngine.Random.Range(0f,1f);
		float z =UnityEngine.Random.Range(0f,1f);
		Color color = new Color(x,y,z);
		return color;
	}

}
