/*
 * Subclasses show a message, range and position; Dispose runs the overridable Dispose(true), which
 * is empty here, so a subclass overrides it to release its display.
 */
using System;

namespace Rentadex.BelriTia.Revit
{
	/// <summary>
	/// Progress sink; disposal ends the display.
	/// </summary>
	public abstract class ProgressItem : IDisposable
	{
		public abstract void SetMessage(string message);

		public abstract void SetRange(double minValue, double maxValue);

		public abstract void SetPosition(double value);

		protected virtual void Dispose(bool disposing)
		{
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
	}
}
