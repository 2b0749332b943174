namespace BrameFen.Views.KSoptModels
{
    /// <summary>
    /// The data of the rename dialog (RenameSelector). Its window shows only OK and Cancel and
    /// nothing calls GetRenameParameters yet, so it carries no fields.
    /// </summary>
    public class RenameModel
    {
    }
}
