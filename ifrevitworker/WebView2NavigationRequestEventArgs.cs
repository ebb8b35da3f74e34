/*
 * Carries the URL that WebView2Application.Navigate asks its handlers to load.
 */
namespace Rentadex.BelriTia.Revit;

using System;

public class WebView2NavigationRequestEventArgs : EventArgs
{
	string m_Url;

	public WebView2NavigationRequestEventArgs( string url )
	{
		Url = url;
	}

	public string Url
	{
		get { return m_Url; }
		set { m_Url = value; }
	}
}
