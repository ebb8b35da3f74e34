// The namespace that GuiManager, GuiCommands, GuiDelayedTask, GuiBrowserPane, MetaCommands, MetaStatic
// and SATFileImportBuilder import; nothing of it is used, so it holds no resources or settings.
namespace Rentadex.BelriTia.Revit.Properties
{
}
