/*
 * Plain data holder pairing a numeric Version with a Name.
 */
using SQLite;
namespace AmbrosiaCharacterSheets.Core.Models
{
    public class DatabaseVersion
    {
        public double Version { get; set; }

        public string Name { get; set; }

        public DatabaseVersion() { }
    }
}
