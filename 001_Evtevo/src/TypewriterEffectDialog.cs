/*
 * After Delay runs out, reveals a label's wrapped text one character at a time, pausing longer
 * after sentence punctuation and newlines. $…$ and […] sequences are skipped in one step. The
 * component removes itself once all text is shown. Finish shows everything at once.
 */
using UnityEngine;
using Ngui;

public class TypewriterEffectDialog : MonoBehaviour {
	public float Delay;

	[SerializeField] private int _charsPerSecond = 60;

	private UILabel _label;
	private string _text;
	private int _offset;
	private float _nextChar;

	public void Finish() {
		CheckLabel();
		_offset = _text.Length;
		_label.text = _text;
	}

	void Start() {
		CheckLabel();
		_label.text = string.Empty;
	}

	void Update() {
		Delay -= Time.deltaTime;
		if(Delay > 0) return;

		if(_offset < _text.Length) {
			if(_nextChar <= Time.time) {
				_charsPerSecond = Mathf.Max(1, _charsPerSecond);
				// At 60 characters per second, each step waits about 0.0167 s; after '.', '!', '?'
				// or a newline it waits four times that, about 0.067 s.
				float delay = 1.0f / _charsPerSecond;
				char c = _text[_offset];
				if(c == '.' || c == '\n' || c == '!' || c == '?') delay *= 4;

				_nextChar = Time.time + delay;
				_offset++;

				if(c == '$') {
					_offset++;
					while(_text[_offset] != '$') _offset++;
					_offset++;
				}
				if(c == '[') {
					_offset++;
					while(_text[_offset] != ']') _offset++;
					_offset++;
					// The extra step after ']' also skips the character that follows the closing
					// bracket.
					_offset++;
				}

				// Padding with spaces keeps the string at full length, so the wrapped layout does
				// not shift as text appears.
				_label.text = _text.Substring(0, _offset).PadRight(_text.Length, ' ');
			}
		}
		else {
			Destroy(this);
		}
	}

	void CheckLabel() {
		if(_label == null) {
			_label = GetComponent<UILabel>();
			// The text is wrapped once from the label's original content, before Start clears the
			// label.
			_text = _label.font.WrapText(_label.text, _label.lineWidth / _label.cachedTransform.localScale.x, _label.maxLineCount, true);
		}
	}
}
