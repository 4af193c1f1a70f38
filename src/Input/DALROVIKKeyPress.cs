/*
 * Holds one key press as values fixed at construction and derives everything else from them. Char
 * turns the key and the Shift, CapsLock and NumLock states into a typed character using a fixed
 * table that never looks at the active keyboard layout. ToString builds a prefixed text form. The
 * == and != operators, Equals and GetHashCode use the key and the Alt, Shift, Control and
 * Repeating flags, so two presses that differ only in lock states are treated as the same binding.
 */
using OpenTK.Input;
using System;
using System.Linq;
using System.Text;

namespace DALROVIK.Input
{
	/// <summary>
	/// Class used to notify of a KeyDown or KeyUp event
	/// </summary>
	public class DALROVIKKeyPress
	{
		/// <summary>
		/// The DALROVIKKey that was pressed
		/// </summary>
		public DALROVIKKey Key { get; private set; }

		/// <summary>
		/// true if the ALT key was being held
		/// </summary>
		public bool Alt { get; private set; }

		/// <summary>
		/// true if the SHIFT key was being held
		/// </summary>
		public bool Shift { get; private set; }

		/// <summary>
		/// true if the CONTROL key was being held
		/// </summary>
		public bool Control { get; private set; }

		/// <summary>
		/// true if the KeyPress was a repeat of a previous KeyPress
		/// </summary>
		public bool Repeating { get; private set; }

		/// <summary>
		/// true if num-lock is turned on
		/// </summary>
		public bool NumLock { get; private set; }

		/// <summary>
		/// true if caps-lock is turned on
		/// </summary>
		public bool CapsLock { get; private set; }

		/// <summary>
		/// true if scroll-lock is turned on
		/// </summary>
		public bool ScrollLock { get; private set; }

		/// <summary>
		/// Gives the character the press would type, or null when the key has no printable
		/// character under the current modifier and lock states.
		/// </summary>
		public char? Char
		{
			get
			{
				// Alt and Control are never consulted here, so Control+C still yields 'c'.
				switch (Key)
				{
					// Letters take their case from Shift XOR CapsLock, so either one alone gives
					// upper case and both together cancel out. For example, Shift true and
					// CapsLock true gives false, which yields 'a'.
					case DALROVIKKey.A: return Shift ^ CapsLock ? 'A' : 'a';
					case DALROVIKKey.B: return Shift ^ CapsLock ? 'B' : 'b';
					case DALROVIKKey.C: return Shift ^ CapsLock ? 'C' : 'c';
					case DALROVIKKey.D: return Shift ^ CapsLock ? 'D' : 'd';
					case DALROVIKKey.E: return Shift ^ CapsLock ? 'E' : 'e';
					case DALROVIKKey.F: return Shift ^ CapsLock ? 'F' : 'f';
					case DALROVIKKey.G: return Shift ^ CapsLock ? 'G' : 'g';
					case DALROVIKKey.H: return Shift ^ CapsLock ? 'H' : 'h';
					case DALROVIKKey.I: return Shift ^ CapsLock ? 'I' : 'i';
					case DALROVIKKey.J: return Shift ^ CapsLock ? 'J' : 'j';
					case DALROVIKKey.K: return Shift ^ CapsLock ? 'K' : 'k';
					case DALROVIKKey.L: return Shift ^ CapsLock ? 'L' : 'l';
					case DALROVIKKey.M: return Shift ^ CapsLock ? 'M' : 'm';
					case DALROVIKKey.N: return Shift ^ CapsLock ? 'N' : 'n';
					case DALROVIKKey.O: return Shift ^ CapsLock ? 'O' : 'o';
					case DALROVIKKey.P: return Shift ^ CapsLock ? 'P' : 'p';
					case DALROVIKKey.Q: return Shift ^ CapsLock ? 'Q' : 'q';
					case DALROVIKKey.R: return Shift ^ CapsLock ? 'R' : 'r';
					case DALROVIKKey.S: return Shift ^ CapsLock ? 'S' : 's';
					case DALROVIKKey.T: return Shift ^ CapsLock ? 'T' : 't';
					case DALROVIKKey.U: return Shift ^ CapsLock ? 'U' : 'u';
					case DALROVIKKey.V: return Shift ^ CapsLock ? 'V' : 'v';
					case DALROVIKKey.W: return Shift ^ CapsLock ? 'W' : 'w';
					case DALROVIKKey.X: return Shift ^ CapsLock ? 'X' : 'x';
					case DALROVIKKey.Y: return Shift ^ CapsLock ? 'Y' : 'y';
					case DALROVIKKey.Z: return Shift ^ CapsLock ? 'Z' : 'z';

					// Punctuation keys depend only on Shift; CapsLock has no effect on them.
					case DALROVIKKey.BackSlash: return Shift ? '|' : '\\';
					case DALROVIKKey.LBracket: return Shift ? '{' : '[';
					case DALROVIKKey.RBracket: return Shift ? '}' : ']';
					case DALROVIKKey.Comma: return Shift ? '<' : ',';
					case DALROVIKKey.Grave: return Shift ? '~' : '`';

					// Keypad digits and the decimal point yield a character only while NumLock is
					// on. With NumLock off the result is null, so a caller sees no typed text.
					case DALROVIKKey.Keypad0: return NumLock ? (char?)'0' : null;
					case DALROVIKKey.Keypad1: return NumLock ? (char?)'1' : null;
					case DALROVIKKey.Keypad2: return NumLock ? (char?)'2' : null;
					case DALROVIKKey.Keypad3: return NumLock ? (char?)'3' : null;
					case DALROVIKKey.Keypad4: return NumLock ? (char?)'4' : null;
					case DALROVIKKey.Keypad5: return NumLock ? (char?)'5' : null;
					case DALROVIKKey.Keypad6: return NumLock ? (char?)'6' : null;
					case DALROVIKKey.Keypad7: return NumLock ? (char?)'7' : null;
					case DALROVIKKey.Keypad8: return NumLock ? (char?)'8' : null;
					case DALROVIKKey.Keypad9: return NumLock ? (char?)'9' : null;
					// Keypad operator keys return their symbol whatever the NumLock state.
					case DALROVIKKey.KeypadPlus: return '+';
					case DALROVIKKey.KeypadDecimal: return NumLock ? (char?)'.' : null;
					case DALROVIKKey.KeypadDivide: return '/';
					case DALROVIKKey.KeypadSubtract: return '-';
					case DALROVIKKey.KeypadMultiply: return '*';

					// The number row maps Shift to the symbol printed above each digit, e.g.
					// Shift+Number2 gives '@'.
					case DALROVIKKey.Number0: return Shift ? ')' : '0';
					case DALROVIKKey.Number1: return Shift ? '!' : '1';
					case DALROVIKKey.Number2: return Shift ? '@' : '2';
					case DALROVIKKey.Number3: return Shift ? '#' : '3';
					case DALROVIKKey.Number4: return Shift ? '$' : '4';
					case DALROVIKKey.Number5: return Shift ? '%' : '5';
					case DALROVIKKey.Number6: return Shift ? '^' : '6';
					case DALROVIKKey.Number7: return Shift ? '&' : '7';
					case DALROVIKKey.Number8: return Shift ? '*' : '8';
					case DALROVIKKey.Number9: return Shift ? '(' : '9';
					case DALROVIKKey.Period: return Shift ? '>' : '.';
					case DALROVIKKey.Plus: return Shift ? '+' : '=';
					case DALROVIKKey.Minus: return Shift ? '_' : '-';
					case DALROVIKKey.Quote: return Shift ? '"' : '\'';
					case DALROVIKKey.Semicolon: return Shift ? ':' : ';';
					case DALROVIKKey.Slash: return Shift ? '?' : '/';

					// Space gives ' ' whether or not Shift is held.
					case DALROVIKKey.Space: return ' ';

					// Every key not listed above, such as function or arrow keys, has no
					// character.
					default: return null;
				}
			}
		}

		/// <summary>
		/// Constructs a DALROVIKKeyPress
		/// </summary>
		/// <param name="key">The DALROVIKKey that was pressed</param>
		/// <param name="alt">If the alt key was being held during the keypress</param>
		/// <param name="shift">If the shift key was being held during the keypress</param>
		/// <param name="control">If the control key was being held during the keypress</param>
		/// <param name="repeating">true if the KeyPress was a repeat of a previous KeyPress</param>
		public DALROVIKKeyPress(DALROVIKKey key, bool alt, bool shift, bool control, bool repeating, bool numLock, bool capsLock, bool scrollLock)
		{
			// Values are stored as given with no checks, and the private setters keep them fixed
			// after this.
			Key = key;
			Alt = alt;
			Shift = shift;
			Control = control;
			Repeating = repeating;
			NumLock = numLock;
			CapsLock = capsLock;
			ScrollLock = scrollLock;
		}

		/// <summary>
		/// Constructs a DALROVIKKeyPress
		/// </summary>
		/// <param name="key">The DALROVIKKey that was pressed</param>
		/// <param name="alt">If the alt key was being held during the keypress</param>
		/// <param name="shift">If the shift key was being held during the keypress</param>
		/// <param name="control">If the control key was being held during the keypress</param>
		/// <param name="repeating">true if the KeyPress was a repeat of a previous KeyPress</param>
		public DALROVIKKeyPress(DALROVIKKey key, bool alt = false, bool shift = false, bool control = false, bool repeating = false)
		{
			Key = key;
			Alt = alt;
			Shift = shift;
			Control = control;
			Repeating = repeating;
			// This constructor turns all lock states off. As a result, Char gives null for keypad
			// digits, and letters follow Shift alone.
			NumLock = false;
			CapsLock = false;
			ScrollLock = false;
		}

		/// <summary>
		/// Returns a string format of the KeyPress.
		/// Format is: [ALT-][SHT-][CTL-][REP-][NUM-][CAP-][SCL-]KEYNAME
		/// </summary>
		public override string ToString()
		{
			// Prefixes always appear in this fixed order, followed by the key's enum name. For
			// example, Shift and Control held with key A produce "SHT-CTL-A".
			StringBuilder str = new StringBuilder();
			if (Alt) str.Append("ALT-");
			if (Shift) str.Append("SHT-");
			if (Control) str.Append("CTL-");
			if (Repeating) str.Append("REP-");
			if (NumLock) str.Append("NUM-");
			if (CapsLock) str.Append("CAP-");
			if (ScrollLock) str.Append("SCL-");
			str.Append(Key);
			return str.ToString();
		}

		/// <summary>
		/// Overriden == operator
		/// </summary>
		/// <param name="A">The first KeyPress to compare</param>
		/// <param name="B">The second KeyPress to compare</param>
		public static bool operator ==(DALROVIKKeyPress A, DALROVIKKeyPress B)
		{
			// Also covers both operands being null, which compare equal.
			if (object.ReferenceEquals(A, B))
				return true;
			// The casts to object make these null tests compare references instead of calling this
			// operator again.
			if (((object)A == null) || ((object)B == null))
				return false;
			// NumLock, CapsLock and ScrollLock are left out, so a binding matches whatever the
			// lock keys are set to.
			return (A.Key == B.Key) && (A.Alt == B.Alt) && (A.Shift == B.Shift) && (A.Control == B.Control) && (A.Repeating == B.Repeating);
		}

		/// <summary>
		/// Overriden != operator
		/// </summary>
		/// <param name="A">The first KeyPress to compare</param>
		/// <param name="B">The second KeyPress to compare</param>
		public static bool operator !=(DALROVIKKeyPress A, DALROVIKKeyPress B)
		{
			// Defined as the exact negation of ==, so both operators follow the same field rules.
			return !(A == B);
		}

		/// <summary>
		/// Compares the key and the alt, shift, control and repeating flags
		/// </summary>
		public override bool Equals(object obj)
		{
			// The as cast gives null for null or for any object of another type, and Equals then
			// returns false.
			DALROVIKKeyPress kp = obj as DALROVIKKeyPress;
			// Checks the same five values as ==. The kp != null test goes through the overloaded
			// operator, which returns false when kp is null.
			return (kp != null) && (Key == kp.Key) && (Alt == kp.Alt) && (Shift == kp.Shift) && (Control == kp.Control)  && (Repeating == kp.Repeating);
		}

		/// <summary>
		/// Returns a hashcode of the values Equals compares
		/// </summary>
		public override int GetHashCode()
		{
			// The lock states are left out, as in Equals, so equal presses hash alike.
			return ((int)Key << 4) | (Alt ? 1 : 0) | (Shift ? 2 : 0) | (Control ? 4 : 0) | (Repeating ? 8 : 0);
		}
	}
}
