namespace Rentadex.BelriTia.Revit
{
	/// <summary>
	/// Writes one text value into a material context.
	/// </summary>
	public abstract class MaterialValueSetter
	{
		public abstract void SetValue(MaterialContext context, string value);
	}
}
