using UnityEngine;
using System.Text;
using Brivetia.Utilities;

namespace Brivetia.Text
{
	/// <summary>
	/// Text Wrapper. Requires a TextMesh.
	/// </summary>
	[RequireComponent(typeof(TextMesh))]
	public class TextWrapper : MonoBehaviour
	{
		/// <summary>
		/// WrapLetter breaks at any character. WrapWord prefers to break after a space or tab.
		/// </summary>
		public enum TextWrapperMode { WrapLetter, WrapWord }

		//
		// VARIABLES
		//
		
		/// <summary>
		/// The font.
		/// </summary>
		private UnityEngine.Font _f;
		
		/// <summary>
		/// The text mesh.
		/// </summary>
		private TextMesh _t;
		
		/// <summary>
		/// The wrap mode.
		/// </summary>
		public TextWrapperMode wrapMode;
		
		/// <summary>
		/// The text.
		/// </summary>
		[TextArea(3, 10)] public string text;
		
		/// <summary>
		/// The font kerning.
		/// </summary>
		public float fontKerning = 1.0f;
		
		/// <summary>
		/// The gizmos color.
		/// </summary>
		public Color GizmosColor = new Color(0.0f, 0f, 1.0f, 0.25f);
		
		/// <summary>
		/// The width of the wrap.
		/// </summary>
		public float wrapWidth = 1.0f;
		
		//  
		// PROPERTIES
		//
		
		/// <summary>
		/// The font object.
		/// </summary>
		/// <value>The f.</value>
		private UnityEngine.Font f {
			get{
				// The font is read once from the TextMesh and cached.
				if(_f == null) _f = textMesh.font;
				return _f;
			}
		}

		/// <summary>
		/// The text mesh.
		/// </summary>
		/// <value>The text mesh.</value>
		public TextMesh textMesh
		{
			get
			{
				if(_t == null) _t = GetComponent<TextMesh>();
				return _t;
			}
		}
		
		//
		// METHODS
		//
		
		private void Awake()
		{
			_t = GetComponent<TextMesh>();
			_f = textMesh.font;
			
			// Wrapping in Awake lays out the serialized text as soon as the object loads.
			ApplyWrap();
		}
		
		/// <summary>
		/// Sets the text.
		/// </summary>
		/// <param name="text">Text.</param>
		public void SetText(string text)
		{
			this.text = text;
			ApplyWrap();
		}
		
		/// <summary>
		/// Applies text wrapping to the text mesh string.
		/// </summary>
		public void ApplyWrap()
		{
			//set it up for word wrapping
			textMesh.text = text;
			
			switch(wrapMode)
			{
			case TextWrapperMode.WrapLetter:
				textMesh.text = WrapLetter(text, textMesh.font, textMesh.characterSize, wrapWidth, fontKerning);
				break;
			case TextWrapperMode.WrapWord:
				textMesh.text = WrapWord(text, textMesh.font, textMesh.characterSize, wrapWidth, fontKerning);
				break;
			}
		}
		
		/// <summary>
		/// Calculates the text width.
		/// </summary>
		/// <returns>The text width.</returns>
		/// <param name="text">Text.</param>
		/// <param name="f">Font.</param>
		/// <param name="characterSize">Character size.</param>
		/// <param name="kerning">Kerning.</param>
		public static float GetTextWidth(string text, Font f, float characterSize, float kerning) {
			float totalWidth = 0.0f;
			var chars = f.characterInfo;
			for(int i = 0; i < text.Length; i++) {
				int curChar = text[i];
				// An index of -1 means the font has no entry for the character. Such characters
				// add no width but are still copied to the output.
				int charInfoIndex = chars.FindIndex(curChar);
				if(charInfoIndex != -1) {
					CharacterInfo ci = chars[charInfoIndex];
					// For example, a glyph width of 20 with characterSize 0.1 and kerning 1 adds
					// 0.2 units.
					totalWidth += (ci.width / 10f) * characterSize * kerning; //"/ 10" is arbitrary, experimentally matched to unity's character sizes
				}
			}
			return totalWidth; 
		}
		
		/// <summary>
		/// Wraps words about the specified width.
		/// </summary>
		/// <returns>The word.</returns>
		/// <param name="text">Text.</param>
		/// <param name="f">F.</param>
		/// <param name="characterSize">Character size.</param>
		/// <param name="wrapWidth">Wrap width.</param>
		/// <param name="kerning">Kerning.</param>
		public static string WrapWord(string text, Font f, float characterSize, float wrapWidth, float kerning) {
			if(text == null) return null;
			
			//copies struct and defeats weird compiler bug	
			CharacterInfo[] chars = f.characterInfo;
			StringBuilder strBuf = new StringBuilder();
			
			//cache a bunch of the little shit
			int txtLen = text.Length;
			// lastStartPointIndex is where the current output line starts. lastPointIndex is just
			// after the last space or tab, the preferred break point. lastLineWidth is the line
			// width up to that break.
			int lastStartPointIndex = 0;
			
			//start tracking horizontal width
			int lastPointIndex = 0;
			float lineWidth = 0; 
			float lastLineWidth = 0; //check for overwrap when going back
			
			//go through each character in the text
			int i = 0;
			for (; i < txtLen; ++i) {
				int curChar = text[i];
				
				// 10 is '\n'. The output uses Environment.NewLine, so line breaks follow the
				// platform's newline.
				if (curChar == 10) { // newline is already there
					strBuf.Append(text.Substring(lastStartPointIndex, (i - lastStartPointIndex))); // extend line																	  
					strBuf.Append(System.Environment.NewLine);
					
					//reset indices
					lastPointIndex = lastStartPointIndex = i + 1;
					//reset characters
					lineWidth = 0;
					lastLineWidth = 0;
				} else { //iterate chars				
					//find char in char map
					int charInfoIndex = chars.FindIndex(curChar);
					if(charInfoIndex != -1) {
						CharacterInfo ci = chars[charInfoIndex];
						float charWidth = (ci.width / 10f) * characterSize * kerning;
						
						//check if new line
						if (lineWidth + charWidth > wrapWidth) {
							// A space or tab that overflows ends the line before it, and the next
							// line starts after it, so the whitespace is dropped.
							if (curChar == 9 || curChar == 32) { //tab/space overwrap - wrap at character
								strBuf.Append(text.Substring(lastStartPointIndex, (i - lastStartPointIndex))); 
								strBuf.Append(System.Environment.NewLine);
								lastPointIndex = lastStartPointIndex = i + 1;
								lineWidth = 0;
								lastLineWidth = 0;
							} else if (lineWidth + charWidth - lastLineWidth > wrapWidth) { // does last word overwrap?
								strBuf.Append(text.Substring(lastStartPointIndex, (i - lastStartPointIndex))); 
								strBuf.Append(System.Environment.NewLine);												  
								lastPointIndex = lastStartPointIndex = i;
								lastLineWidth = 0;
								lineWidth = charWidth;
							} else { //if not, put it in the new line
								// Otherwise the whole current word moves down. With 0.2-wide chars
								// and wrapWidth 1.0, "abc de" emits "abc " and lineWidth becomes
								// 1.0 - 0.8 + 0.2 = 0.4, the width of "de".
								strBuf.Append(text.Substring(lastStartPointIndex, (lastPointIndex - lastStartPointIndex)));
								strBuf.Append(System.Environment.NewLine);										
								lastStartPointIndex = lastPointIndex;
								lineWidth -= (lastLineWidth - charWidth); //multiple spaces - reset
								lastLineWidth = 0;
							}
						} else {
							lineWidth += charWidth;
							
							//delineate the next character
							if (curChar == 9 || curChar == 32) { // add a "next char mark"
								// The break point sits after the space, so the space stays at the
								// end of the previous line.
								lastPointIndex = i + 1;												
								lastLineWidth = lineWidth;												
							}
						}
					}
				}
			}
			// The text after the last break is always appended, which is the whole string when no
			// wrap happened.
			strBuf.Append(text.Substring(lastStartPointIndex, (i - lastStartPointIndex)));
			
			return strBuf.ToString();
		}
		
		/// <summary>
		/// Wraps the letter.
		/// </summary>
		/// <returns>The letter.</returns>
		/// <param name="text">Text.</param>
		/// <param name="f">Font.</param>
		/// <param name="characterSize">Character size.</param>
		/// <param name="wrapWidth">Wrap width.</param>
		/// <param name="kerning">Kerning.</param>
		public static string WrapLetter(string text, Font f, float characterSize, float wrapWidth, float kerning) {
			if(text == null) return null;
			
			StringBuilder strBuf = new StringBuilder();
			float sizeLeft = 0;
			int lineCount = 0;
			int counter = 0;
			CharacterInfo[] chars = f.characterInfo;//copies struct and defeats compiler bug
			while (counter < text.Length) {
				int curChar = text[counter];
				// lineCount holds the index where the current line starts, not a number of lines.
				if (curChar == 10) { // newline is already there
					strBuf.Append(text.Substring(lineCount, counter - lineCount)); // extend line
					strBuf.Append(System.Environment.NewLine);
					lineCount = counter + 1;
					sizeLeft = 0; // reset;
				} else {
					int charInfoIndex = chars.FindIndex(curChar);
					if(charInfoIndex != -1) {
						CharacterInfo ci = chars[charInfoIndex];
						float charWidth = (ci.width / 10f) * characterSize * kerning;
						// The overflowing character is not dropped. It starts the next line, and
						// its width seeds sizeLeft.
						if (charWidth + sizeLeft > wrapWidth) {
							//char exceeds => add characters from linetart to counter
							strBuf.Append(text.Substring(lineCount, counter - lineCount));
							strBuf.Append(System.Environment.NewLine);
							lineCount = counter;
							sizeLeft = charWidth;
						} else {
							sizeLeft = sizeLeft + charWidth;
						}
					}
				}
				++counter;
			}
			strBuf.Append(text.Substring(lineCount, counter - lineCount));
			
			return strBuf.ToString();
		}
		
		//
		// EDITOR ONLY FUNCTIONS //
		//
		
		/// <summary>
		/// Raises the draw gizmos event.
		/// </summary>
		void OnDrawGizmos()
		{
			Gizmos.color = GizmosColor;
			
			//width bounds
            Vector3 bounds = textMesh.GetComponent<Renderer>().bounds.size;
			// The gizmo width is wrapWidth. The height is divided by the lossy scale because the
			// gizmo matrix below reapplies the transform's scale.
			bounds.x = wrapWidth;
			bounds.y = bounds.y / this.transform.lossyScale.y;;
			
			//alignment calculations
			float offsetx = 0.0f;
			// The offsets move the box center from the pivot to match the anchor. For example,
			// LowerLeft with width 2 and height 1 gives a center of (1, 0.5).
			float offsety = 0.0f;
			
			//Lower (text sits above the pivot)
			if (_t.anchor.IsIn(TextAnchor.LowerCenter, TextAnchor.LowerLeft, TextAnchor.LowerRight))
				offsety = bounds.y / 2;
			else if (_t.anchor.IsIn(TextAnchor.MiddleCenter, TextAnchor.MiddleLeft, TextAnchor.MiddleRight))
				offsety = 0;
			//Upper (text sits below the pivot)
			else if (_t.anchor.IsIn(TextAnchor.UpperCenter, TextAnchor.UpperLeft, TextAnchor.UpperRight))
				offsety = -bounds.y / 2;
			
			//Left (text extends right of the pivot)
			if (_t.anchor.IsIn(TextAnchor.LowerLeft, TextAnchor.MiddleLeft, TextAnchor.UpperLeft))
				offsetx = bounds.x / 2;
			//Center (text centered on the pivot)
			else if (_t.anchor.IsIn(TextAnchor.LowerCenter, TextAnchor.MiddleCenter, TextAnchor.UpperCenter))
				offsetx = 0;
			//Right (text extends left of the pivot)
			else if (_t.anchor.IsIn(TextAnchor.LowerRight, TextAnchor.MiddleRight, TextAnchor.UpperRight))
				offsetx = -bounds.x / 2;
			
			// Drawing in local space makes the box follow the object's position, rotation and
			// scale.
			Gizmos.matrix = transform.localToWorldMatrix;
			Gizmos.DrawCube(new Vector3(offsetx, offsety, 0), bounds);
		}
	}//class
}//namespace
