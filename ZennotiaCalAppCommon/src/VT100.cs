/*
 * Turns method calls into terminal control sequences and writes them, ASCII-encoded, to a stream
 * the caller supplies. Every public method picks a constant or fills row, column or colour numbers
 * into a format string, then hands the result to PutString, the only place that touches the
 * stream. Nothing is buffered and no terminal state is tracked, so the order of calls is the order
 * of bytes the terminal receives. For example, MoveCursor followed by PutString places text, and
 * SetFont affects only text written after it.
 */
using System;
using System.Text;
using System.IO;

namespace Zennotia.CalApp.Common
{
	/**
	 * VT100 Escape Sequence. Send output to the specified stream.
	 */
	public class VT100
	{
		/// <summary>
		/// Colors that can be apply as forecolor or backcolor.
		/// </summary>
		public enum ColorSet
		{
			/// <summary>
			/// Each value becomes the last digit of the colour sequence, so Default (9) gives
			/// ESC[39m or ESC[49m, the terminal's default colour.
			/// </summary>
			Black = 0,		// 30 for fore-color, 40 for back-color
			Red = 1,		// 31 for fore-color, 41 for back-color
			Green = 2,		// 32 for fore-color, 42 for back-color
			Yellow = 3,		// 33 for fore-color, 43 for back-color
			Blue = 4,		// 34 for fore-color, 44 for back-color
			Magenta = 5,	// 35 for fore-color, 45 for back-color
			Cyan = 6,		// 36 for fore-color, 46 for back-color
			White = 7,		// 37 for fore-color, 47 for back-color
			Default = 9		// 39 for fore-color, 49 for back-color
		}

		/// <summary>
		/// FontAttribute for purpose of string format.
		/// </summary>
		[FlagsAttribute]
		public enum FontAttribute
		{
			/// <summary>
			/// Bit flags, so attributes can be combined. Reset is zero and so is meaningful only
			/// alone: ORing it with other flags leaves just their bits.
			/// </summary>
			Reset = 0,
			Bold=1,
			Dim=2,
			Underline=4,
			Invert=8,
			Invisible=16
		}

		/// <summary>
		/// Attribute-Save Escape Sequence. 
		/// When this escape sequence is sent/received, 
		/// the terminal store the TEXT ATTRIBUTES (color and font attribute). 
		/// </summary>
		public const string ATTRIBUTE_SAVE = "\u001B7";

		/// <summary>
		/// Attribute-Restore Escape Sequence. 
		/// When this escape sequence is sent/received, 
		/// the terminal restores the TEXT ATTRIBUTES (color and font attribute). 
		/// </summary>
		public const string ATTRIBUTE_RESTORE = "\u001B8";

		/// <summary>
		/// Next line escape sequence
		/// </summary>
		public const string NEXT_LINE = "\u001BE";

		/// <summary>
		/// Cursor-Save Escape Sequence. 
		/// When this escape sequence is sent/received, 
		/// the terminal stores the CURSOR POSITION. 
		/// </summary>
		public const string CURSOR_SAVE = "\x1B[s";

		/// <summary>
		/// Cursor-Restore Escape Sequence. 
		/// When this escape sequence is sent/received, 
		/// the terminal restores the CURSOR POSITION. 
		/// </summary>
		public const string CURSOR_RESTORE = "\x1B[u";

		/// <summary>
		/// VT100 Hide Cursor Escape Sequence.
		/// "Esc[?25l"
		/// </summary>
		public const string CURSOR_HIDE = "\x1B[?25l";

		/// <summary>
		/// VT100 Show Cursor Escape Sequence.
		/// "Esc[?25h"
		/// </summary>
		public const string CURSOR_SHOW = "\x1B[?25h";

		/// <summary>
		/// VT100 Cursor Position Escape Character 
		/// "Esc[#1;#2H"; 
		/// for Home position; "Esc[H"
		/// </summary>
		public const string CURSOR_HOME = "\x1B[H";
		/// <summary>
		/// MoveCursor fills this with the row, then the column. VT100 counts both from 1, so (1,1)
		/// is the top-left corner, the same as CURSOR_HOME.
		/// </summary>
		public const string CURSOR_POS_FORMAT = "\x1B[{0};{1}H";
		/// <summary>
		/// Moves to a column on the current row, so MoveCursorCol(10) sends ESC[10G.
		/// </summary>
		public const string CURSOR_COL_FORMAT = "\x1B[{0}G";

		/// <summary>
		/// Reset Escape Sequence. 
		/// When this escape sequence is sent/received, 
		/// the terminal resets itself. 
		/// No command reset alone. 
		/// </summary>
		public const string RESET = "\u001Bc";

		/// <summary>
		/// Wrap or not wrap behavior after one line fill in the SCREEN
		/// </summary>
		public const string WRAP_ON = "\x1B[?7h";
		/// <summary>
		/// WRAP_ON and WRAP_OFF set and clear DEC private mode 7, which decides whether text past
		/// the last column continues on the next line.
		/// </summary>
		public const string WRAP_OFF = "\x1B[?7l";

		/// <summary>
		/// Font attribute
		/// </summary>
		public const string FONT_RESET = "\x1B[0m";
		public const string FONT_BOLD = "\x1B[1m";
		public const string FONT_DIM = "\x1B[2m";
		public const string FONT_UNDERLINE = "\x1B[4m";
		public const string FONT_INVERT = "\x1B[7m";
		public const string FONT_INVISIBLE = "\x1B[8m";

		/// <summary>
		/// Clear screen attribute
		/// </summary>
		public const string CLEAR_SCREEN = "\x1B[2J";

		/// <summary>
		/// color for back-groud of the character
		/// </summary>
		public const string BACKROUND_COLOR_FORMAT = "\x1B[4{0}m";

		/// <summary>
		/// color for fore-groud of the character
		/// </summary>
		public const string FOREROUND_COLOR_FORMAT = "\x1B[3{0}m";

		/// <summary>
		/// Public and writable, so output can be redirected after construction. Each write goes to
		/// whatever stream the field holds at call time.
		/// </summary>
		public Stream OutputStream;

		// Constructor.
		public VT100(System.IO.Stream outputStream )
		{
			// The stream is not checked; a null stream fails with NullReferenceException on the
			// first write.
			OutputStream = outputStream;
		}

		/// <summary>
		/// Put normal string.
		/// </summary>
		/// <param name="str"></param>
		public void PutString( string str)
		{
			// Each call writes at once with no flush, so on a buffered stream the caller decides
			// when bytes reach the terminal.
			byte[] data = System.Text.Encoding.ASCII.GetBytes( str );
			OutputStream.Write( data, 0, data.Length);
		}

		/// <summary>
		/// Put string in the specific cursor position. 
		/// </summary>
		/// <param name="str"> string to be displayed </param>
		/// <param name="row"> row no. </param>
		/// <param name="col"> column no.</param>
		public void PutString(string str, int row, int col)
		{
		        // Move Cursor.
			MoveCursor(row,col);

			// Display
			PutString(str);	
		}

		/// <summary>
		/// Move cursor to specific point.
		/// </summary>
		/// <param name="row"> row position </param>
		/// <param name="col"> column position</param>
		public void MoveCursor(int row, int col)

		{
		// Display CURSOR Escape Sequence.
			string str;
			// Row and column are not range-checked, so positions beyond the screen are left to the
			// terminal to handle.
			str = string.Format( CURSOR_POS_FORMAT, row, col);

		// Display string
			PutString(str);
		}

		/// <summary>
		/// Move the cursor to the specified colum only.
		/// </summary>
		/// <param name="col"></param>
		public void MoveCursorCol( int col)
		{
			string str;
			str = string.Format(CURSOR_COL_FORMAT, col);
			PutString(str);
		}


		/// <summary>
		/// Clear screen escape sequence.
		/// </summary>
		public void ClearScreen()
		{
			PutString(CLEAR_SCREEN);
		}

		/// <summary>
		/// Move to the first column of the next line.
		/// </summary>
		public void NextLine()
		{
			PutString(NEXT_LINE);	
		}

		/// <summary>
		/// Set font attribute.
		/// <code>
		/// Ex.
		/// terminal.SetFont( FontAttribute.Bold | FontAttribute.Underline )
		/// </code>
		/// <seealso cref="FontAttribute"/>
		/// </summary>
		public void SetFont( FontAttribute fontAttr)
		{
			// Reset is tested by equality, not as a bit, because its value is zero and a mask test
			// would match every argument. Each set flag then emits its own sequence in a fixed
			// order: Bold | Underline (5) sends FONT_BOLD, then FONT_UNDERLINE. Attributes already
			// active are not cleared first.
			if( fontAttr == FontAttribute.Reset)
				PutString( FONT_RESET);

			if( (fontAttr & FontAttribute.Bold) == FontAttribute.Bold)
				PutString( FONT_BOLD );

			if( (fontAttr & FontAttribute.Dim) == FontAttribute.Dim)
				PutString( FONT_DIM );

			if( (fontAttr & FontAttribute.Underline) == FontAttribute.Underline)
				PutString( FONT_UNDERLINE );

			if( (fontAttr & FontAttribute.Invert) == FontAttribute.Invert)
				PutString( FONT_INVERT );

			if( (fontAttr & FontAttribute.Invisible) == FontAttribute.Invisible)
				PutString( FONT_INVISIBLE );
		}
		
		/// <summary>
		/// Set forecolor.
		/// <seealso cref="ColorSet"/>
		/// </summary>
		public void SetForegroundColor( ColorSet color)
		{
			// The enum's integer completes the sequence: Blue (4) yields ESC[34m. A value cast
			// from outside the enum is formatted as it is.
			string sColor = string.Format(FOREROUND_COLOR_FORMAT, (int)color );
			PutString(sColor);
		}

		/// <summary>
		/// Set backcolor.
		/// <seealso cref="ColorSet"/>
		/// </summary>
		/// <param name="color"></param>
		public void SetBackgroundColor(ColorSet color)
		{
			// Works like SetForegroundColor but in the 4x range, so Cyan (6) yields ESC[46m.
			string sColor = string.Format(BACKROUND_COLOR_FORMAT, (int)color );
			PutString(sColor);
		}

		/// <summary>
		/// Save attributes.
		/// </summary>
		public void SaveAttribute()
		{
			PutString( ATTRIBUTE_SAVE );
		}

		/// <summary>
		/// Restore attribues.
		/// </summary>
		public void RestoreAttribute()
		{
			PutString( ATTRIBUTE_RESTORE);
		}

		/// <summary>
		/// Save cursor position.
		/// </summary>
		public void SaveCursor()
		{
			PutString( CURSOR_SAVE );
		}

		/// <summary>
		/// Restore cursor position.
		/// </summary>
		public void RestoreCursor()
		{
			PutString( CURSOR_RESTORE );
		}

		/// <summary>
		/// Hide cursor
		/// </summary>
		public void HideCursor()
		{
			// HideCursor and ShowCursor clear and set DEC private mode 25. A caller that hides the
			// cursor must call ShowCursor to get it back.
			PutString (CURSOR_HIDE);
		}

		/// <summary>
		/// Show cursor
		/// </summary>
		public void ShowCursor()
		{
			PutString (CURSOR_SHOW);
		}

		/// <summary>
		/// Reset hosting TEXT TERMINAL.
		/// </summary>
		public void ResetDevice()
		{
			PutString( RESET );
		}

		/// <summary>
		/// Move Cursor to Home position.
		/// </summary>
		public void CursorHome()
		{
			PutString( CURSOR_HOME );
		}
	}
}
