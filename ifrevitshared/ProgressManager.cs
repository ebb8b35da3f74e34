/*
 * Process-wide batch flag, false at start, that decides the kind of progress item: batch items
 * when set, interactive ones otherwise.
 */
namespace Rentadex.BelriTia.Revit
{
	public static class ProgressManager
	{
		private static bool batchMode;

		static ProgressManager()
		{
			batchMode = false;
		}

		public static bool BatchMode
		{
			get { return batchMode; }
			set { batchMode = value; }
		}

		public static ProgressItem CreateProgressItem()
		{
			if (batchMode)
			{
				return new BatchProgressItem();
			}
			return new InteractiveProgressItem();
		}
	}
}
