/*
 * Draws strings as rows of sprite images under a parent UI object. loadCharImages fills a
 * character table with a sprite, a size and an offset for each character, all measured at a font
 * height of 100. displayString clears the previous string, measures the new one, then places one
 * pooled Image per glyph. The number helpers format a value with the invariant culture and pass
 * the result to displayString. A displayer shows one string at a time.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

public enum TextType {
	Digit, LowerAlphabet, UpperAlphabet
}

/// <summary>
/// left makes the string end at x = 0, so it extends left of the anchor; center makes it straddle
/// 0.
/// </summary>
public enum TextDirection {
	left, center
}

/// <summary>
/// Holds a glyph's size and offset in units where the font height is 100; displayString scales them
/// by fontHeight/100.
/// </summary>
public class CharSpriteInfo {
	public Sprite	charSprite;
	public float	width;
	public float	height;
	public float	defaultX;
	public float	defaultY;
	/// <summary>
	/// The sprite loads when the entry is built; Resources.Load gives null if nothing exists at
	/// that path.
	/// </summary>
	public CharSpriteInfo(string spriteUrl, float pWidth, float pHeight, float pDefaultX, float pDefaultY) {
		charSprite = Resources.Load <Sprite> (spriteUrl);
		width = pWidth;
		height = pHeight;
		defaultX = pDefaultX;
		defaultY = pDefaultY;
	}
}

public class StringDisplayer {
	/// <summary>
	/// Contains only the characters loaded so far; displayString drops any character missing here,
	/// except the space.
	/// </summary>
	Dictionary<char, CharSpriteInfo>	charSpriteDic = new Dictionary<char, CharSpriteInfo> ();
	/// <summary>
	/// Holds deactivated image objects that can be reused by any later string.
	/// </summary>
	List<GameObject>					imageObjPool = new List<GameObject> ();
	GameObject							parentObject;
	Color								stringColor = Color.white;

	public StringDisplayer(GameObject pParentObject) {
		parentObject = pParentObject;
	}

	/// <summary>
	/// Each call adds one character group, so Digit and an alphabet set can both be loaded into the
	/// same displayer.
	/// </summary>
	public void loadCharImages (TextType textType) {
		switch (textType) {
		case TextType.Digit:
			{
				// Removing before adding lets a repeated call replace entries instead of throwing
				// on a duplicate key.
				charSpriteDic.Remove ('0');
				charSpriteDic.Add ('0', new CharSpriteInfo("Letters/digit_0", 78, 98, 0, 0));
				charSpriteDic.Remove ('1');
				charSpriteDic.Add ('1', new CharSpriteInfo("Letters/digit_1", 69, 97, 0, 0));
				charSpriteDic.Remove ('2');
				charSpriteDic.Add ('2', new CharSpriteInfo("Letters/digit_2", 72, 96, 0, 0));
				charSpriteDic.Remove ('3');
				charSpriteDic.Add ('3', new CharSpriteInfo("Letters/digit_3", 73, 96, 0, 0));
				charSpriteDic.Remove ('4');
				charSpriteDic.Add ('4', new CharSpriteInfo("Letters/digit_4", 73, 96, 0, 0));
				charSpriteDic.Remove ('5');
				charSpriteDic.Add ('5', new CharSpriteInfo("Letters/digit_5", 73, 96, 0, 0));
				charSpriteDic.Remove ('6');
				charSpriteDic.Add ('6', new CharSpriteInfo("Letters/digit_6", 72, 98, 0, 0));
				charSpriteDic.Remove ('7');
				charSpriteDic.Add ('7', new CharSpriteInfo("Letters/digit_7", 79, 97, 0, 0));
				charSpriteDic.Remove ('8');
				charSpriteDic.Add ('8', new CharSpriteInfo("Letters/digit_8", 76, 96, 0, 0));
				charSpriteDic.Remove ('9');
				charSpriteDic.Add ('9', new CharSpriteInfo("Letters/digit_9", 73, 99, 0, 0));
				charSpriteDic.Remove ('-');
				charSpriteDic.Add ('-', new CharSpriteInfo("Letters/minus", 57, 42, 0, 0));
				charSpriteDic.Remove ('%');
				charSpriteDic.Add ('%', new CharSpriteInfo("Letters/percent", 99, 99, 0, 0));
				charSpriteDic.Remove ('.');
				// The offset is scaled like the size. At font height 50, '.' is drawn 4.5 left of
				// and 13.5 below its slot.
				charSpriteDic.Add ('.', new CharSpriteInfo("Letters/dot", 44, 45, -9, -27));
				charSpriteDic.Remove (':');
				charSpriteDic.Add (':', new CharSpriteInfo("Letters/colon", 44, 81, 0, 0));
				charSpriteDic.Remove ('\'');
				// A positive defaultY lifts the glyph above the row's baseline position.
				charSpriteDic.Add ('\'', new CharSpriteInfo("Letters/apostrophe", 40, 50, 0, 30));
				break;
			}
		case TextType.LowerAlphabet:
			{
				// Most lowercase entries carry a negative defaultY, which moves the glyph down
				// from the row position by that amount times fontHeight/100.
				charSpriteDic.Remove ('a');
				charSpriteDic.Add ('a', new CharSpriteInfo("Letters/lower_a", 85, 76, 0, -12.5f));
				charSpriteDic.Remove ('b');
				charSpriteDic.Add ('b', new CharSpriteInfo("Letters/lower_b", 86, 98, 0, -1.5f));
				charSpriteDic.Remove ('c');
				charSpriteDic.Add ('c', new CharSpriteInfo("Letters/lower_c", 74, 79, 0, -11));
				charSpriteDic.Remove ('d');
				charSpriteDic.Add ('d', new CharSpriteInfo("Letters/lower_d", 86, 98, 0, -1.5f));
				charSpriteDic.Remove ('e');
				charSpriteDic.Add ('e', new CharSpriteInfo("Letters/lower_e", 72, 79, 0, -11));
				charSpriteDic.Remove ('f');
				charSpriteDic.Add ('f', new CharSpriteInfo("Letters/lower_f", 69, 97, 0, -2f));
				charSpriteDic.Remove ('g');
				charSpriteDic.Add ('g', new CharSpriteInfo("Letters/lower_g", 84, 100, 0, -20));
				charSpriteDic.Remove ('h');
				charSpriteDic.Add ('h', new CharSpriteInfo("Letters/lower_h", 88, 96, 0, -2.5f));
				charSpriteDic.Remove ('i');
				charSpriteDic.Add ('i', new CharSpriteInfo("Letters/lower_i", 61, 101, 0, 0));
				charSpriteDic.Remove ('j');
				charSpriteDic.Add ('j', new CharSpriteInfo("Letters/lower_j", 61, 126, -5, -10));
				charSpriteDic.Remove ('k');
				charSpriteDic.Add ('k', new CharSpriteInfo("Letters/lower_k", 90, 97, 0, -2f));
				charSpriteDic.Remove ('l');
				charSpriteDic.Add ('l', new CharSpriteInfo("Letters/lower_l", 61, 98, 0, -1.5f));
				charSpriteDic.Remove ('m');
				charSpriteDic.Add ('m', new CharSpriteInfo("Letters/lower_m", 118, 79, 0, -11));
				charSpriteDic.Remove ('n');
				charSpriteDic.Add ('n', new CharSpriteInfo("Letters/lower_n", 87, 78, 0, -11.5f));
				charSpriteDic.Remove ('o');
				charSpriteDic.Add ('o', new CharSpriteInfo("Letters/lower_o", 74, 78, 0, -11.5f));
				charSpriteDic.Remove ('p');
				charSpriteDic.Add ('p', new CharSpriteInfo("Letters/lower_p", 86, 99, 0, -21));
				charSpriteDic.Remove ('q');
				charSpriteDic.Add ('q', new CharSpriteInfo("Letters/lower_q", 85, 101, 0, -21));
				charSpriteDic.Remove ('r');
				charSpriteDic.Add ('r', new CharSpriteInfo("Letters/lower_r", 76, 78, 0, -11.5f));
				charSpriteDic.Remove ('s');
				charSpriteDic.Add ('s', new CharSpriteInfo("Letters/lower_s", 68, 80, 0, -10.5f));
				charSpriteDic.Remove ('t');
				charSpriteDic.Add ('t', new CharSpriteInfo("Letters/lower_t", 68, 92, 0, -4.5f));
				charSpriteDic.Remove ('u');
				charSpriteDic.Add ('u', new CharSpriteInfo("Letters/lower_u", 86, 76, 0, -12.5f));
				charSpriteDic.Remove ('v');
				charSpriteDic.Add ('v', new CharSpriteInfo("Letters/lower_v", 90, 76, 0, -12.5f));
				charSpriteDic.Remove ('w');
				charSpriteDic.Add ('w', new CharSpriteInfo("Letters/lower_w", 120, 75, 0, -13));
				charSpriteDic.Remove ('x');
				charSpriteDic.Add ('x', new CharSpriteInfo("Letters/lower_x", 85, 76, 0, -12.5f));
				charSpriteDic.Remove ('y');
				charSpriteDic.Add ('y', new CharSpriteInfo("Letters/lower_y", 90, 101, 0, -25));
				charSpriteDic.Remove ('z');
				charSpriteDic.Add ('z', new CharSpriteInfo("Letters/lower_z", 74, 74, 0, -13.5f));
				break;
			}
		case TextType.UpperAlphabet:
			{
				// Uppercase entries have a zero defaultX and only small downward y offsets, except
				// 'Q', whose taller sprite is moved down by 13.
				charSpriteDic.Remove ('A');
				charSpriteDic.Add ('A', new CharSpriteInfo("Letters/upper_a", 89, 97, 0, -2));
				charSpriteDic.Remove ('B');
				charSpriteDic.Add ('B', new CharSpriteInfo("Letters/upper_b", 85, 96, 0, -2.5f));
				charSpriteDic.Remove ('C');
				charSpriteDic.Add ('C', new CharSpriteInfo("Letters/upper_c", 82, 96, 0, -2.5f));
				charSpriteDic.Remove ('D');
				charSpriteDic.Add ('D', new CharSpriteInfo("Letters/upper_d", 87, 97, 0, -2));
				charSpriteDic.Remove ('E');
				charSpriteDic.Add ('E', new CharSpriteInfo("Letters/upper_e", 82, 96, 0, -2.5f));
				charSpriteDic.Remove ('F');
				charSpriteDic.Add ('F', new CharSpriteInfo("Letters/upper_f", 78, 95, 0, -3));
				charSpriteDic.Remove ('G');
				charSpriteDic.Add ('G', new CharSpriteInfo("Letters/upper_g", 94, 100, 0, -2));
				charSpriteDic.Remove ('H');
				charSpriteDic.Add ('H', new CharSpriteInfo("Letters/upper_h", 94, 96, 0, -2.5f));
				charSpriteDic.Remove ('I');
				charSpriteDic.Add ('I', new CharSpriteInfo("Letters/upper_i", 61, 95, 0, -3));
				charSpriteDic.Remove ('J');
				charSpriteDic.Add ('J', new CharSpriteInfo("Letters/upper_j", 80, 99, 0, -2.5f));
				charSpriteDic.Remove ('K');
				charSpriteDic.Add ('K', new CharSpriteInfo("Letters/upper_k", 89, 96, 0, -2.5f));
				charSpriteDic.Remove ('L');
				charSpriteDic.Add ('L', new CharSpriteInfo("Letters/upper_l", 77, 96, 0, -2.5f));
				charSpriteDic.Remove ('M');
				charSpriteDic.Add ('M', new CharSpriteInfo("Letters/upper_m", 99, 96, 0, -2.5f));
				charSpriteDic.Remove ('N');
				charSpriteDic.Add ('N', new CharSpriteInfo("Letters/upper_n", 94, 96, 0, -2.5f));
				charSpriteDic.Remove ('O');
				charSpriteDic.Add ('O', new CharSpriteInfo("Letters/upper_o", 91, 98, 0, -1.5f));
				charSpriteDic.Remove ('P');
				charSpriteDic.Add ('P', new CharSpriteInfo("Letters/upper_p", 78, 95, 0, -2));
				charSpriteDic.Remove ('Q');
				charSpriteDic.Add ('Q', new CharSpriteInfo("Letters/upper_q", 90, 121, 0, -13));
				charSpriteDic.Remove ('R');
				charSpriteDic.Add ('R', new CharSpriteInfo("Letters/upper_r", 89, 96, 0, -2.5f));
				charSpriteDic.Remove ('S');
				charSpriteDic.Add ('S', new CharSpriteInfo("Letters/upper_s", 74, 101, 0, -3));
				charSpriteDic.Remove ('T');
				charSpriteDic.Add ('T', new CharSpriteInfo("Letters/upper_t", 88, 97, 0, -2));
				charSpriteDic.Remove ('U');
				charSpriteDic.Add ('U', new CharSpriteInfo("Letters/upper_u", 93, 96, 0, -2.5f));
				charSpriteDic.Remove ('V');
				charSpriteDic.Add ('V', new CharSpriteInfo("Letters/upper_v", 92, 94, 0, -3.5f));
				charSpriteDic.Remove ('W');
				charSpriteDic.Add ('W', new CharSpriteInfo("Letters/upper_w", 118, 93, 0, -3));
				charSpriteDic.Remove ('X');
				charSpriteDic.Add ('X', new CharSpriteInfo("Letters/upper_x", 92, 95, 0, -3));
				charSpriteDic.Remove ('Y');
				charSpriteDic.Add ('Y', new CharSpriteInfo("Letters/upper_y", 88, 95, 0, -3));
				charSpriteDic.Remove ('Z');
				charSpriteDic.Add ('Z', new CharSpriteInfo("Letters/upper_z", 81, 93, 0, -4));
				break;
			}
		// Any other TextType leaves the table unchanged.
		default: break;
		}
	}

	// manage gameObject Pool
	GameObject getImageObjectFromPool (GameObject parentObject) {
		if (imageObjPool.Count > 0) {
			GameObject returnObj = imageObjPool [imageObjPool.Count - 1];
			imageObjPool.RemoveAt (imageObjPool.Count - 1);
			returnObj.transform.SetParent (parentObject.transform);
			returnObj.GetComponent<RectTransform> ().localScale = new Vector3 (1f, 1f, 1f);
			returnObj.SetActive (true);
			return returnObj;
		} else {
			GameObject newImageObj = new GameObject ("ImageObject");
			newImageObj.AddComponent<Image> ();
			newImageObj.GetComponent<Image> ().raycastTarget = false;
			newImageObj.transform.SetParent (parentObject.transform);
			newImageObj.transform.localRotation = Quaternion.identity;
			newImageObj.GetComponent<RectTransform> ().localScale = new Vector3 (1f, 1f, 1f);
			return newImageObj;
		}
	}
	/// <summary>
	/// Deactivates the object but keeps its parent until it is taken from the pool again.
	/// </summary>
	void returnImageObjectToPool(GameObject imageObjToReturn) {
		imageObjToReturn.SetActive (false);
		imageObjPool.Add (imageObjToReturn);
	}

	/// <summary>
	/// Affects only glyphs placed by later display calls.
	/// </summary>
	public void setStringColor(Color pColor) {
		this.stringColor = pColor;
	}

	public float displayIntNumber (int numberValue, float pFontHeight, TextDirection textDir) {
		return displayString (numberValue.ToString (CultureInfo.InvariantCulture), pFontHeight, textDir);
	}
	/// <summary>
	/// Builds a pattern with decimalCount places: 0 gives "0", 1 gives "0.0" and 3 gives "0.000".
	/// </summary>
	string getFormatString(int decimalCount) {
		string retString = "0";
		for (int i = 0; i < decimalCount; i++) {
			if(i == 0) {
				retString += ".0";
			} else {
				retString += "0";
			}
		}
		return retString;
	}
	public float displayFloatNumber (float numberValue, float pFontHeight, TextDirection textDir, int decimalCount) {
		return displayString (numberValue.ToString (getFormatString(decimalCount), CultureInfo.InvariantCulture), pFontHeight, textDir);
	}
	/// <summary>
	/// For example, 12.345 with one decimal gives "12.3%", so '%' must be loaded with the Digit
	/// set.
	/// </summary>
	public float displayPercentageNumber (float percentageValue, float pFontHeight, TextDirection textDir, int decimalCount) {
		return displayString (percentageValue.ToString (getFormatString(decimalCount), CultureInfo.InvariantCulture) + "%", pFontHeight, textDir);
	}

	/// <summary>
	/// Pads each part to two digits: 5 and 7 give "05:07".
	/// </summary>
	public float displayTimeNumber (int minValue, int secValue, float pFontHeight, TextDirection textDir) {
		return displayString (minValue.ToString ("00") + ":" + secValue.ToString ("00"), pFontHeight, textDir);
	}

	/// <summary>
	/// Holds the glyph objects of the string now on screen, which are returned by the next clear or
	/// display.
	/// </summary>
	List<GameObject>	displayedCharList = new List<GameObject>();
	public void clearDisplayedString () {
		foreach (GameObject charObj in displayedCharList) {
			returnImageObjectToPool (charObj);
		}
		displayedCharList.Clear ();
	}

	/// <summary>
	/// A glyph advances the pen by only 80% of its width, but its image keeps the full width, so
	/// neighbouring glyphs overlap slightly.
	/// </summary>
	readonly float validWidthRatio = 0.8f;
	/// <summary>
	/// Gives the advance for a space at font height 100; a space places no image.
	/// </summary>
	readonly float whiteSpaceWidth = 40;
	public float displayString (string stringToDisplay, float fontHeight, TextDirection textDir) {
		return displayString (stringToDisplay, fontHeight, 0, textDir);
	}

	/// <summary>
	/// Works in two passes: the first measures and filters the characters, and the second places
	/// them starting from the aligned left edge. fontPosY shifts every glyph vertically.
	/// </summary>
	public float displayString (string stringToDisplay, float fontHeight, float fontPosY, TextDirection textDir) {
		clearDisplayedString ();

		// Font height 50 gives a ratio of 0.5, so every stored size and offset is halved.
		float heightRatio = fontHeight / 100f;

		List<char> validCharList = new List<char> ();
		float startPos = 0f;
		float totalStringWidth = 0f;
		foreach(char c in stringToDisplay) {
			if(charSpriteDic.ContainsKey(c)) {
				totalStringWidth += charSpriteDic [c].width * heightRatio * validWidthRatio;
				validCharList.Add (c);
			} else if(c.CompareTo(' ') == 0) {
				totalStringWidth += whiteSpaceWidth * heightRatio;
				validCharList.Add (' ');
			}
		}
		// Both alignments start left of 0. Any other direction would keep startPos at 0.
		if(textDir == TextDirection.left) {
			startPos = -totalStringWidth;
		} else if(textDir == TextDirection.center) {
			startPos = -totalStringWidth/2f;
		}

		foreach(char c in validCharList) {
			if(c.CompareTo(' ') == 0){
				startPos += whiteSpaceWidth * heightRatio;
			} else {
				GameObject charImageObj = getImageObjectFromPool (parentObject);
				displayedCharList.Add (charImageObj);

				CharSpriteInfo info = charSpriteDic [c];
				charImageObj.GetComponent<Image> ().sprite = info.charSprite;
				charImageObj.GetComponent<Image> ().color = this.stringColor;

				// Centres the glyph in its advance slot. For "1" at height 50 with center
				// alignment: the advance is 69 × 0.5 × 0.8 = 27.6, startPos is -13.8, and the
				// centre x is -13.8 + 13.8 = 0.
				float letterPosX = startPos + info.defaultX * heightRatio + info.width * heightRatio / 2f * validWidthRatio;
				float letterPosY = info.defaultY * heightRatio + fontPosY;
				charImageObj.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (letterPosX, letterPosY);
				charImageObj.GetComponent<RectTransform> ().sizeDelta = new Vector2 (info.width * heightRatio, info.height * heightRatio);

				startPos += info.width * heightRatio * validWidthRatio;
			}
		}
		// Returns the measured width, which includes spaces, so callers can lay out around the
		// text.
		return totalStringWidth;
	}
}
