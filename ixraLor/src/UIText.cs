/*
 * Shows a UI text element through a Unity TextMesh, applying public fields to the mesh during
 * UpdateEntity. Steps such as UpdateText compare a public field with its _last copy and touch the
 * mesh only on change, while dirty flags carry changes forward: new text or a wordwrap toggle sets
 * the type flag, which makes UpdateWordwrap rebuild the shown string. Text passes through
 * ParseTag, turning <w> markers into line breaks, then optionally through WordWrap, which splits
 * at spaces, or WordBreak, which splits per character under a Japanese system language. Both
 * measure width with a GUIStyle in the same font, ignoring other <...> tags via RemoveTag.
 */
using UnityEngine;
using System.Text;
using System.Collections.Generic;

namespace ixraLor {
	public class UIText : UIPin {
		public string _Text = "text";
		public float _LineSpacing = 1.0f;
		public float _WordwrapWidth = 500.0f;
		public TextAlignment _Alignment = TextAlignment.Left;
		public bool _IsWordwrap = false;
		/// <summary>
		/// Each _last field holds what was last applied to the mesh, so assigning the public field
		/// is enough for the next update to apply it.
		/// </summary>
		protected string _lastText = "text";
		/// <summary>
		/// _Text after ParseTag but before wrapping; UpdateWordwrap wraps from this.
		/// </summary>
		protected string _resultText = string.Empty;
		protected float _lastLineSpacing = 1.0f;
		protected float _lastWordwrapWidth = 500.0f;
		protected float _scaledWordwrapWidth = 500.0f;
		protected TextAlignment _lastAlignment = TextAlignment.Left;
		protected TextMesh _cachedTextMesh;
		protected MeshRenderer _cachedRenderer;
		protected Material _cachedMaterial;
		protected bool _lastIsWordwrap = false;
		public UIText (): base()
		{
		}

		public override void Initialise (UIEntity parent)
		{
			// A set _cachedTransform counts as already initialised, so repeat calls add no second
			// TextMesh.
			if(_cachedTransform != null) return;
			InitialiseEssential(parent);

			_type = UI_TYPE.Text;

			_Colour = UIVariable._DefaultTextColour;
			_cachedTextMesh = gameObject.AddComponent<TextMesh>();
			_cachedTextMesh.text = _lastText;
			_cachedTextMesh.anchor = TextAnchor.MiddleCenter;
			_cachedTextMesh.alignment = TextAlignment.Left;
			_cachedTextMesh.lineSpacing = UIVariable._DefaultLineSpacing;
			_cachedTextMesh.characterSize = UIConstant.CHARACTER_SIZE; 
			_cachedTextMesh.font = Resources.Load(UIVariable._FontPath) as Font;
			_cachedTextMesh.hideFlags = HideFlags.HideInInspector;

			// The font's own material is used directly, so the render queue and filtering below
			// change that font material, not a per-object copy.
			_cachedMaterial = _cachedTextMesh.font.material;
			_cachedMaterial.renderQueue = UIConstant.DEFAULT_RENDER_QUEUE;
			_cachedMaterial.mainTexture.filterMode = FilterMode.Bilinear;
			_cachedRenderer = gameObject.GetComponent<MeshRenderer>();
			_cachedRenderer.sharedMaterial = _cachedMaterial;

			_IsAutoUpdate = false;
		}

		protected override void UpdateEntity (UIDirty forceUpdate)
		{
			CheckForceUpdate(forceUpdate);

			//first
			UpdateIsAutoAdjustPosition();
			UpdateIsAutoAdjustSize();
			UpdateIsScreenBasePosition();
			UpdateIsWordwrap();

			//second
			UpdateSize();			//=Pivot();

			UpdatePivot();			//>Size();
			UpdatePosition();		//>Pivot();
			UpdateAngles();
			UpdateScale();

			UpdateAlignment();

			UpdateLineSpacing();

			// Must run before UpdateWordwrap, which wraps the _resultText made here and is
			// triggered by the type flag set here.
			UpdateText();			//>Wordwrap();

			UpdateWordwrap();		//>Isword();, >Size();

			UpdateColour();
			UpdateAlpha();
		}

		protected override bool UpdatePivot()
		{
			if(_lastPivot == _Pivot) return false;
			// Marks position dirty so UpdatePosition, called right after, re-places the text for
			// the new anchor.
			_dirty._IsDirtyPosition = true;
			_lastPivot = _Pivot;

			TextAnchor anchor = TextAnchor.MiddleCenter;
			switch(_lastPivot) {
				case UI_PIVOT.TopLeft: anchor = TextAnchor.UpperLeft; break;
				case UI_PIVOT.Top: anchor = TextAnchor.UpperCenter; break;
				case UI_PIVOT.TopRight: anchor = TextAnchor.UpperRight; break;
				case UI_PIVOT.Left: anchor = TextAnchor.MiddleLeft; break;
				case UI_PIVOT.Centre: anchor = TextAnchor.MiddleCenter; break;
				case UI_PIVOT.Right: anchor = TextAnchor.MiddleRight; break;
				case UI_PIVOT.BottomLeft: anchor = TextAnchor.LowerLeft; break;
				case UI_PIVOT.Bottom: anchor = TextAnchor.LowerCenter; break;
				case UI_PIVOT.BottomRight: anchor = TextAnchor.LowerRight; break;
			}

			_cachedTextMesh.anchor = anchor;
			return true;
		}

		protected virtual bool UpdateSize()
		{
			// A set size flag rebuilds even with _Size unchanged. Auto-adjusted sizes are
			// multiplied by the aspect-ratio scale, others divided by the screen-height scale.
			if(_lastSize == _Size && !_dirty._IsDirtySize) return false;
			_lastSize = _Size;
			_scaledSize = _Size;
			if(_IsAutoAdjustSize) _scaledSize *= UIVariable._AspectRatioRelativeScale;
			else  _scaledSize /= UIVariable._ScreenHeightRelativeScale;

			// Only x sets the font size, rounded to nearest for positive values: 23.6 gives
			// (int)24.1 = 24.
			_cachedTextMesh.fontSize = (int)(_scaledSize.x + 0.5f);
			return true;
		}

		protected virtual bool UpdateIsWordwrap()
		{
			if(_lastIsWordwrap == _IsWordwrap) return false;
			_dirty._IsDirtyType = true;
			_lastIsWordwrap = _IsWordwrap;
			return true;
		}

		protected virtual bool UpdateAlignment()
		{
			if(_lastAlignment == _Alignment) return false;
			_lastAlignment = _Alignment;

			_cachedTextMesh.alignment = _lastAlignment;
			return true;
		}

		protected virtual bool UpdateLineSpacing()
		{
			if(_lastLineSpacing == _LineSpacing) return false;
			_lastLineSpacing = _LineSpacing;

			_cachedTextMesh.lineSpacing = _lastLineSpacing;
			return true;
		}

		protected virtual bool UpdateText()
		{
			if(_lastText == _Text) return false;
			_dirty._IsDirtyType = true;
			_lastText = _Text;

			_resultText = ParseTag(_lastText);

			return true;
		}

		protected virtual bool UpdateWordwrap()
		{
			if(_lastWordwrapWidth == _WordwrapWidth && !_dirty._IsDirtyType) return false;
			_dirty._IsDirtyType = true;
			_lastWordwrapWidth = _WordwrapWidth;
			_scaledWordwrapWidth = _WordwrapWidth;
			if(_IsAutoAdjustSize) _scaledWordwrapWidth *= UIVariable._ScreenHeightRelativeScale;

			if(_lastIsWordwrap) {
				// Japanese has no spaces to split at, so it breaks per character; the choice
				// follows the device language, not the text.
				switch(Application.systemLanguage) {
					case SystemLanguage.Japanese: _cachedTextMesh.text = WordBreak(_resultText, _scaledWordwrapWidth * UIVariable._ScreenPerUnit); break;
					default: _cachedTextMesh.text = WordWrap(_resultText, _scaledWordwrapWidth * UIVariable._ScreenPerUnit); break;
				}
			} else _cachedTextMesh.text = _resultText;

			return true;
		}

		protected virtual bool UpdateColour()
		{
			// Only RGB is compared here; the mesh keeps the result alpha, and UpdateAlpha, which
			// runs next, writes it anew when alpha changes.
			if(!_dirty._IsDirtyColour && _lastColour.r == _Colour.r && _lastColour.g == _Colour.g && _lastColour.b == _Colour.b) return false;
			_dirty._IsDirtyColour = true;
			_lastColour.r = _Colour.r;
			_lastColour.g = _Colour.g;
			_lastColour.b = _Colour.b;
			_cachedTextMesh.color = new Color(_lastColour.r, _lastColour.g, _lastColour.b, _resultAlpha);
			return true;
		}

		protected override bool UpdateAlpha ()
		{
			if(_lastColour.a == _Colour.a && !_dirty._IsDirtyAlpha) return false;
			_dirty._IsDirtyAlpha = true;
			_childrenDirty._IsDirtyAlpha = true;
			_lastColour.a = _Colour.a;
			// Alpha multiplies down from the parent: own 0.5 under a parent result of 0.8 gives
			// 0.4.
			_resultAlpha = _lastColour.a * _parentEntity.ResultAlpha;

			Color finalColour = _lastColour;
			finalColour.a = _resultAlpha;
			_cachedTextMesh.color = finalColour;

			return true;
		}

		/// <summary>
		/// Greedy wrap: words join one by one and the tag-free line is measured with
		/// GUIStyle.CalcSize; on overflow the line without the newest word is emitted and that word
		/// opens the next line. A word wider than the box stays whole on its own line.
		/// </summary>
		private string WordWrap (string inputText, float textBoxWidth) {
			if(inputText == null) return string.Empty;
			if(string.Empty == inputText) return string.Empty;
			// Clamped to at least 0.01, then multiplied by 1000, so the narrowest box is 10 wide.
			if(textBoxWidth < 0.01f) textBoxWidth = 0.01f;
			textBoxWidth *= 1000.0f;

			GUIStyle guiStyle = new GUIStyle();
			guiStyle.font = Resources.Load(UIVariable._FontPath) as Font;
			StringBuilder line = new StringBuilder();
			GUIContent guiContent = new GUIContent();
			Vector2 finalBoxSize = Vector2.zero;

			//word break
			string[] wordSplit = inputText.Split(new char[] { ' ' });

			string tempWord = string.Empty;
			string tempLine = string.Empty;
			// Splitting on ' ' leaves an empty entry per extra space and each join restores one
			// space, so runs of spaces survive; the first word opens the first line unmeasured.
			string textLine = wordSplit[0];

			//tag
			string noTagTempWord = string.Empty;
			string noTagTextLine = RemoveTag(wordSplit[0]);

			for(int wordSplitIndex = 1; wordSplitIndex < wordSplit.Length; wordSplitIndex++) {
				tempWord = wordSplit[wordSplitIndex];

				//tag
				noTagTempWord = RemoveTag(tempWord);

				tempLine = textLine;
				textLine = string.Format("{0} {1}", textLine, tempWord);

				//tag
				noTagTextLine = string.Format("{0} {1}", noTagTextLine, noTagTempWord);

				guiContent.text = noTagTextLine;

				finalBoxSize = guiStyle.CalcSize(guiContent);
				if(finalBoxSize.x > textBoxWidth) {
					line.Append(tempLine + '\n');
					textLine = tempWord;

					//tag
					noTagTextLine = noTagTempWord;
				}
			}

			line.Append(textLine);
			inputText = line.ToString();
			
			//release
			line.Length = 0;
			line.Capacity = 0;
			guiStyle = null;
			line = null;
			guiContent = null;
			wordSplit = null;
			tempWord = null;
			tempLine = null;
			textLine = null;
			noTagTempWord = null;
			noTagTextLine = null;

			return inputText;
		}

		/// <summary>
		/// Grows a substring from stringIndex one character at a time and measures it; on overflow
		/// its last character becomes '\n' in the emitted line and scanning restarts at that
		/// character. With room for three characters, "abcdef" emits "abc\n" when "abcd" overflows,
		/// stringIndex becomes 3, and the loop ends before measuring "def", which is appended
		/// unchecked as the last line.
		/// </summary>
		private string WordBreak (string inputText, float textBoxWidth) {
			if(inputText == null) return string.Empty;
			if(string.Empty == inputText) return string.Empty;
			if(textBoxWidth < 0.01f) textBoxWidth = 0.01f;
			textBoxWidth *= 1000.0f;

			GUIStyle guiStyle = new GUIStyle();
			guiStyle.font = Resources.Load(UIVariable._FontPath) as Font;
			StringBuilder line = new StringBuilder();
			GUIContent guiContent = new GUIContent();
			Vector2 finalBoxSize = Vector2.zero;

			int stringIndex = 0;
			int next = 1;
			string tempLine = string.Empty;
			char[] charArray = null;

			//separate & compare
			while(stringIndex + next < inputText.Length) {
				tempLine = inputText.Substring(stringIndex, next);
				guiContent.text = tempLine;
				finalBoxSize = guiStyle.CalcSize(guiContent);
				if(finalBoxSize.x > textBoxWidth) {
					charArray = tempLine.ToCharArray();
					tempLine = charArray[next - 1].ToString();
					charArray[next - 1] = '\n';

					line.Append(charArray);

					//	1	2	3	4
					//	K	o	r	e	a
					//		1	2		
					if(next < 2) stringIndex++;
					else stringIndex += next - 1;
					// The increment below turns 0 into 1, so each new line starts from one
					// character; if even one character overflows, stringIndex still moves past it,
					// so the loop keeps advancing.
					next = 0;
				}
				next++;
			}
			line.Append(inputText.Substring(stringIndex));
			inputText = line.ToString();
			
			//release
			line.Length = 0;
			line.Capacity = 0;
			guiStyle = null;
			line = null;
			guiContent = null;
			tempLine = null;
			charArray = null;

			return inputText;
		}

		/// <summary>
		/// Replaces each &lt;w&gt; or &lt;W&gt; with one newline, scanning from the end so earlier
		/// indices stay valid after each edit: "ab&lt;w&gt;cd" becomes "ab\ncd". Tokens under three
		/// characters return unchanged; token must not be null.
		/// </summary>
		private string ParseTag (string token) {
			if(token.Length < 3) return token;

			for(int tokenIndex = token.Length - 1; tokenIndex > 1; tokenIndex--) {
				if(token[tokenIndex] != '>') continue;
				if(token[tokenIndex - 2] != '<' || (token[tokenIndex - 1] != 'w' && token[tokenIndex - 1] != 'W')) continue;
				token = token.Remove(tokenIndex - 2, 3);
				token = token.Insert(tokenIndex - 2, new string('\n', 1));
				tokenIndex -= 2;
			}
			return token;
		}

		/// <summary>
		/// Strips each &lt;...&gt; span whose '&lt;' has a '&gt;' to its right, scanning backward:
		/// a '&gt;' marks a tag end and the next '&lt;' leftward gives its start and length.
		/// Removal runs in the order found, rightmost first, so earlier starts stay valid:
		/// "a&lt;b&gt;c&lt;i&gt;d" records (5,3) then (1,3) and gives "acd".
		/// </summary>
		private string RemoveTag (string token) {
			char tokenChar = default(char);
			int tagEndIndex = 0;
			int tagLength = 0;
			bool isRemoving = false;
			List<int> indexLength = new List<int>();

			int tokenIndex = token.Length - 1;
			while(tokenIndex > -1) {
				tokenChar = token[tokenIndex];

				//>
				if(tokenChar == '>') {
					tagEndIndex = tokenIndex;
					tagLength = 0;
					isRemoving = true;

				//<
				} else if(isRemoving && tokenChar == '<') {
					// tagLength counts steps since the '>', so tagEndIndex - tagLength is the '<'
					// index and tagLength + 1 spans both brackets.
					indexLength.Add(tagEndIndex - tagLength);
					indexLength.Add(tagLength + 1);
					isRemoving = false;
				}
				tokenIndex--;
				tagLength++;
			}

			for(int removeIndex = 0; removeIndex < indexLength.Count; removeIndex += 2) {
				token = token.Remove(indexLength[removeIndex], indexLength[removeIndex + 1]);
			}
			return token;
		}

		/// <summary>
		/// Draws the text icon at the position minus the pivot offset scaled by the renderer
		/// bounds; with wordwrap on, it also rebuilds _pixelPivot from the pivot and draws a
		/// vertical line as tall as the bounds, shifted by a wrap-width offset, to mark the wrap
		/// limit.
		/// </summary>
		protected override void OnDrawGizmos () {
			//pivot
			Vector3 frameSize = renderer.bounds.size;
			Vector3 finalPosition = _cachedTransform.position;
			Vector3 invertPivot = Math.Multiply(_pixelPivot, frameSize);
			Gizmos.DrawIcon(finalPosition - invertPivot, "ixraLor/text.png", false);

			if(!_lastIsWordwrap) return;
			//pivot
			_pixelPivot = Vector3.zero;

			//x
			switch(_lastPivot) {
				// Left pivots give +0.5 and right ones -0.5, so the marker falls on the side away
				// from the anchor.
				case UI_PIVOT.TopLeft:
				case UI_PIVOT.Left:
				case UI_PIVOT.BottomLeft:
					_pixelPivot.x = 0.5f;
					break;
				case UI_PIVOT.TopRight:
				case UI_PIVOT.Right:
				case UI_PIVOT.BottomRight:
					_pixelPivot.x = -0.5f;
					break;
				default:
					_pixelPivot.x = 0.0f;
					break;
			}

			//y
			switch(_lastPivot) {
				case UI_PIVOT.TopLeft:
				case UI_PIVOT.Top:
				case UI_PIVOT.TopRight:
					_pixelPivot.y = -0.5f;
					break;
				case UI_PIVOT.BottomLeft:
				case UI_PIVOT.Bottom:
				case UI_PIVOT.BottomRight:
					_pixelPivot.y = 0.5f;
					break;
				default:
					_pixelPivot.y = 0.0f;
					break;
			}

			Vector3 halfHeight = Vector3.up * frameSize.y * 0.5f;
			Vector3 wordwrapToHere = Vector3.right * _pixelPivot.x * _scaledWordwrapWidth * UIVariable._ScreenPerUnit * _scaledSize.x * 100.0f;
			Gizmos.color = new Color(0.9f, 0.65f, 0.7f, 1.0f);
			Gizmos.DrawLine (finalPosition + invertPivot + halfHeight + wordwrapToHere, finalPosition + invertPivot + -halfHeight + wordwrapToHere);
		}
	}
}
