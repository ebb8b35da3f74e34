/*
 * Carries a script and its Async flag from ExecuteJavaScript to its handlers, both passed through
 * unchanged.
 */
namespace Rentadex.BelriTia.Revit;

using System;

public class WebView2ScriptExecutionRequestEventArgs : EventArgs
{
	string m_Script;
	bool m_Async;

	public WebView2ScriptExecutionRequestEventArgs( string script, bool async )
	{
		Script = script;
		Async = async;
	}

	public string Script
	{
		get { return m_Script; }
		set { m_Script = value; }
	}

	public bool Async
	{
		get { return m_Async; }
		set { m_Async = value; }
	}
}
