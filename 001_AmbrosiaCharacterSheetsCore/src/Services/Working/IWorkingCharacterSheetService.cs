using AmbrosiaCharacterSheets.Core.Models;

namespace AmbrosiaCharacterSheets.Core.Services.Working
{
    /// <summary>
    /// The sheet being edited, shared by every sheet view model.
    /// </summary>
    public interface IWorkingCharacterSheetService
    {
        CharacterSheet CurrentCharacterSheet { get; }

        void SelectCharacterSheet(int id);
    }
}
