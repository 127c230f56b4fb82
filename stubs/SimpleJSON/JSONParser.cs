// Stand-in for SimpleJSON's parser (behind JSONNode.Parse): a strict reader of JSON text (RFC 8259) into
// JSONClass / JSONArray / JSONData nodes. Malformed text throws a FormatException naming the position.
using System;
using System.Globalization;
using System.Text;

namespace SimpleJSON
{
	/// <summary>
	/// Reads JSON by recursive descent with one cursor, _pos, shared by every helper: readValue
	/// picks a reader from the first character, and readObject and readArray call it again for each
	/// member. Whitespace is skipped only between tokens, and parse fails if anything other than
	/// whitespace follows the top-level value. A repeated object key keeps its first position but
	/// takes the later value.
	/// </summary>
	internal sealed class JSONParser
	{
		//CLASS PROPERTIES
		private readonly string _text;
		private int _pos;


		//PUBLIC METHODS

		internal static JSONNode parse(string text)
		{
			if (text == null)
				throw new ArgumentNullException("text");
			JSONParser parser = new JSONParser(text);
			parser.skipSpace();
			JSONNode node = parser.readValue();
			parser.skipSpace();
			if (parser._pos < text.Length)
				throw parser.error("unexpected text after the value");
			return node;
		}

		private JSONParser(string text)
		{
			_text = text;
		}


		//HELPERS

		private JSONNode readValue()
		{
			if (_pos >= _text.Length)
				throw error("unexpected end of text");
			char c = _text[_pos];
			switch (c)
			{
				case '{': return readObject();
				case '[': return readArray();
				case '"': return new JSONData(readString());
				case 't': readWord("true"); return JSONData.boolean(true);
				case 'f': readWord("false"); return JSONData.boolean(false);
				case 'n': readWord("null"); return JSONData.nullNode();
			}
			if (c == '-' || (c >= '0' && c <= '9'))
				return readNumber();
			throw error("unexpected character '" + c + "'");
		}

		private JSONClass readObject()
		{
			JSONClass obj = new JSONClass();
			_pos++; // {
			skipSpace();
			if (peek() == '}')
			{
				_pos++;
				return obj;
			}
			while (true)
			{
				skipSpace();
				if (peek() != '"')
					throw error("expected a key string");
				string key = readString();
				skipSpace();
				expect(':');
				skipSpace();
				obj.Add(key, readValue());
				skipSpace();
				if (peek() == ',')
				{
					_pos++;
					continue;
				}
				expect('}');
				return obj;
			}
		}

		private JSONArray readArray()
		{
			JSONArray array = new JSONArray();
			_pos++; // [
			skipSpace();
			if (peek() == ']')
			{
				_pos++;
				return array;
			}
			while (true)
			{
				skipSpace();
				array.Add(readValue());
				skipSpace();
				if (peek() == ',')
				{
					_pos++;
					continue;
				}
				expect(']');
				return array;
			}
		}

		private string readString()
		{
			_pos++; // opening quote
			StringBuilder sb = new StringBuilder();
			while (true)
			{
				if (_pos >= _text.Length)
					throw error("unterminated string");
				char c = _text[_pos++];
				if (c == '"')
					return sb.ToString();
				if (c < ' ')
					throw error("control character in a string");
				if (c != '\\')
				{
					sb.Append(c);
					continue;
				}
				if (_pos >= _text.Length)
					throw error("unterminated escape");
				char e = _text[_pos++];
				switch (e)
				{
					case '"': sb.Append('"'); break;
					case '\\': sb.Append('\\'); break;
					case '/': sb.Append('/'); break;
					case 'b': sb.Append('\b'); break;
					case 'f': sb.Append('\f'); break;
					case 'n': sb.Append('\n'); break;
					case 'r': sb.Append('\r'); break;
					case 't': sb.Append('\t'); break;
					case 'u':
						int code;
						if (_pos + 4 > _text.Length
							|| !int.TryParse(_text.Substring(_pos, 4), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out code))
							throw error("bad \\u escape");
						sb.Append((char)code);
						_pos += 4;
						break;
					default:
						throw error("bad escape '\\" + e + "'");
				}
			}
		}

		/// <summary>-?(0|[1-9][0-9]*)(.[0-9]+)?([eE][+-]?[0-9]+)? ; the text is kept as written.</summary>
		private JSONData readNumber()
		{
			int start = _pos;
			if (peek() == '-')
				_pos++;
			if (peek() == '0')
				_pos++;
			else if (!readDigits())
				throw error("bad number");
			if (peek() == '.')
			{
				_pos++;
				if (!readDigits())
					throw error("bad number fraction");
			}
			if (peek() == 'e' || peek() == 'E')
			{
				_pos++;
				if (peek() == '+' || peek() == '-')
					_pos++;
				if (!readDigits())
					throw error("bad number exponent");
			}
			return JSONData.number(_text.Substring(start, _pos - start));
		}

		private bool readDigits()
		{
			int start = _pos;
			while (_pos < _text.Length && _text[_pos] >= '0' && _text[_pos] <= '9')
				_pos++;
			return _pos > start;
		}

		private void readWord(string word)
		{
			if (string.CompareOrdinal(_text, _pos, word, 0, word.Length) != 0)
				throw error("unexpected word");
			_pos += word.Length;
		}

		private void expect(char c)
		{
			if (peek() != c)
				throw error("expected '" + c + "'");
			_pos++;
		}

		private char peek()
		{
			return _pos < _text.Length ? _text[_pos] : '\0';
		}

		private void skipSpace()
		{
			while (_pos < _text.Length && (_text[_pos] == ' ' || _text[_pos] == '\t' || _text[_pos] == '\n' || _text[_pos] == '\r'))
				_pos++;
		}

		private FormatException error(string what)
		{
			return new FormatException("SimpleJSON: " + what + " at position " + _pos);
		}
	}
}
