/*
 * Supplies colors in two ways: from a hue with saturation 0.9 and value 0.8, or from a fixed
 * palette of 25 pastel colors. Palette picks are either random or sequential. A sequential walk
 * starts at a random index and then cycles through the list, and its position lives in a static
 * field shared by every caller.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ColorManager
{	
	private static readonly float colorSaturation = 0.9f;
	private static readonly float colorValue = 0.8f;
	/// <summary>
	/// -1 means no sequential pick has happened yet; the first getNextPastelColor call replaces it
	/// with a random start.
	/// </summary>
	private static int curColorIndex = -1;

	public static readonly List<Color> pastelColorList = new List<Color> 
	{
		new Color32(255, 173, 197, 255), new Color32(184, 243, 184, 255),
		new Color32(255, 169, 176, 255), new Color32(204, 209, 255, 255),
		new Color32(255, 221, 166, 255), new Color32(252, 158, 189, 255),
		new Color32(255, 204, 204, 255), new Color32(168, 200, 249, 255),
		new Color32(194, 224, 186, 255), new Color32(236, 175, 181, 255),
		new Color32(235, 219, 196, 255), new Color32(187, 209, 232, 255),
		new Color32(248, 229, 208, 255), new Color32(200, 238, 157, 255),
		new Color32(169, 226, 197, 255), new Color32(235, 229, 228, 255),
		new Color32(198, 214, 247, 255), new Color32(255, 189, 189, 255),

		new Color32(145, 151, 181, 255), new Color32(152, 223, 216, 255),
		new Color32(247, 185, 217, 255), new Color32(171, 149, 212, 255),
		new Color32(221, 221, 255, 255),
		
		new Color32(255, 221, 221, 255), new Color32(157, 221, 233, 255)
	};

	public static Color getColorFromHue(float colorHue)
	{
		// Example: hue 0 gives RGB (0.8, 0.08, 0.08), since the minimum channel is value times (1
		// - saturation).
		return Color.HSVToRGB(colorHue, colorSaturation, colorValue);
	}

	public static Color32 getRandomPastelColor()
	{
		// The integer Range excludes its upper bound, so the index is 0 to 24.
		return pastelColorList[(UnityEngine.Random.Range(0, pastelColorList.Count))];
	}

	public static Color32 getNextPastelColor()
	{
		// Example: if the first call picks 23, the next calls return 24 and then wrap to 0.
		if (curColorIndex == -1)
		{
			curColorIndex = UnityEngine.Random.Range(0, pastelColorList.Count);
		}
		else
		{
			++curColorIndex;
			if (curColorIndex >= pastelColorList.Count)
			{
				curColorIndex = 0;
			}
		}
		return pastelColorList[curColorIndex];
	}
	
}
