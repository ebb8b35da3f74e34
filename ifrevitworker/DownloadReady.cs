namespace Rentadex.BelriTia.Revit;
using Microsoft.Web.WebView2.Core;
using System.Runtime.InteropServices;

/// <summary>
/// Exposed to COM with a dual interface so page script can read and set these fields; the lowercase
/// names are the ones script sees.
/// </summary>
[ComVisible(true)]
[ClassInterface(ClassInterfaceType.AutoDual)]
public class DownloadReady
{
	#region Fields
	/// <summary>
	/// All values arrive as strings as supplied by the page, with no parsing or checking here.
	/// </summary>
	private string _url;
	/// <summary>
	/// Marks whether the download is external; nothing in this class acts on it.
	/// </summary>
	private bool _isExternal;
	private string _startFile;
	private string _catalogName;
	private string _mident;
	private string _nb;
	private string _lina;
	private string _id;

	#endregion

	#region Ctor

	/// <summary>
	/// Initializes a new instance of the class.
	/// </summary>
	public DownloadReady()
	{ }

	#endregion

	#region Public Properties

	/// <value>The url.</value>
	public string url { get { return _url; } set { _url = value; } }

	/// <summary>
	/// Gets or sets a value indicating whether this instance is external.
	/// </summary>
	/// <value><c>true</c> if this instance is external; otherwise, <c>false</c>.</value>
	public bool isExternal {get { return _isExternal; } set { _isExternal = value; } }

	/// <summary>
	/// Gets or sets the start file.
	/// </summary>
	/// <value>The start file.</value>
	public string startFile { get { return _startFile; } set { _startFile = value; } }

	/// <summary>
	/// Gets or sets the name of the catalog.
	/// </summary>
	/// <value>The name of the catalog.</value>
	public string catalogName { get { return _catalogName; } set { _catalogName = value; } }

	/// <summary>
	/// Gets or sets the mident.
	/// </summary>
	/// <value>The mident.</value>
	public string mident { get { return _mident; } set { _mident = value; } }

	/// <value>The nb.</value>
	public string NB { get { return _nb; } set { _nb = value; } }

	/// <value>The lina.</value>
	public string LINA { get { return _lina; } set { _lina = value; } }

	/// <value>The id.</value>
	public string ID { get { return _id; } set { _id = value; } }

	#endregion
}
