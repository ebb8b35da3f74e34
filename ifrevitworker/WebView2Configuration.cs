/*
 * Holds settings as a plain property bag with no checks of its own; every string starts empty
 * rather than null, and Passive starts false.
 */
namespace Rentadex.BelriTia.Revit;


public sealed class WebView2Configuration
{
	bool m_Passive = false;

	string m_RevitService = string.Empty;
	string m_RevitProxy = string.Empty;

	string m_WebView2Service = string.Empty;
	string m_WebView2Proxy = string.Empty;
	string m_WebProxy = string.Empty;

	string m_StartupUrl = string.Empty;
	string m_PortalUrl = string.Empty;
	string m_CachePath = string.Empty;
	string m_DownloadPath = string.Empty;

	public WebView2Configuration()
	{
	}


	public bool Passive 	{ get {return m_Passive;} set {m_Passive = value;} }

	public string RevitService { get {return m_RevitService;} set {m_RevitService = value;} }
	public string RevitProxy { get {return m_RevitProxy;} set {m_RevitProxy = value;} }

	public string WebView2Service { get {return m_WebView2Service;} set {m_WebView2Service = value;} }
	public string WebView2Proxy { get {return m_WebView2Proxy;} set {m_WebView2Proxy = value;} }
	public string WebProxy { get {return m_WebProxy;} set {m_WebProxy = value;} }

	/// <summary>
	/// WebView2Application lowercases this in its constructor, so setting it to null makes that
	/// constructor throw.
	/// </summary>
	public string StartupUrl { get { return m_StartupUrl; } set { m_StartupUrl = value; } }
	public string PortalUrl { get { return m_PortalUrl; } set { m_PortalUrl = value; } }
	public string CachePath { get { return m_CachePath; } set { m_CachePath = value; } }
	public string DownloadPath { get { return m_DownloadPath; } set { m_DownloadPath = value; } }

}
