/*
 * Static logging helpers whose calls the compiler drops unless ALLOW_DEBUG_LOGGING is defined. The
 * overloads taking a symbol wrap the message between divider lines made of that symbol repeated
 * five times.
 */
using UnityEngine;
using System.Diagnostics;

public class EasyDebug : MonoBehaviour
{
  private const string DEFAULT_LINE_SYMBOL = "*";

  [Conditional("ALLOW_DEBUG_LOGGING")]
  public static void Log(string _lineSymbol, string _message)
  {
    // With symbol "-", the divider is a newline, "-----" and another newline, placed both before
    // and after the message.
    string lineDivider = "\n" + _lineSymbol + _lineSymbol + _lineSymbol + _lineSymbol + _lineSymbol + "\n";
    string outputString = lineDivider + _message + lineDivider;

    UnityEngine.Debug.Log(outputString);
  }

  [Conditional("ALLOW_DEBUG_LOGGING")]
  public static void Log(string _lineSymbol, string _message, params object[] _arguments)
  {
    string lineDivider = "\n" + _lineSymbol + _lineSymbol + _lineSymbol + _lineSymbol + _lineSymbol + "\n";
    string outputString = lineDivider + _message + lineDivider;

    // The whole wrapped text is used as the format string, so braces in the symbol are parsed as
    // placeholders too.
    UnityEngine.Debug.Log(string.Format(outputString, _arguments));
  }

  [Conditional("ALLOW_DEBUG_LOGGING")]
  public static void Log(string _message)
  {
  }

  [Conditional("ALLOW_DEBUG_LOGGING")]
  public static void Log(string _message, params object[] _arguments)
  {
  }
}
