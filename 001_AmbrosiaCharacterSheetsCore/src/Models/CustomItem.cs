/*
 * Item tied to one character sheet through CharacterSheetId, with no behaviour beyond Item.
 */
namespace AmbrosiaCharacterSheets.Core.Models
{
    public class CustomItem : Item
    {
        public int CharacterSheetId { get; set; }

        public CustomItem()
        {
        }

        public override void BindPropertyChangedListeners()
        {
            base.BindPropertyChangedListeners();
        }
    }
}
