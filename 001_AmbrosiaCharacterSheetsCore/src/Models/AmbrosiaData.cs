/*
 * Container that groups the lists of descents, characteristics, weapons, armors and magic into one
 * data set.
 */
using System.Collections.Generic;

namespace AmbrosiaCharacterSheets.Core.Models
{
    public class AmbrosiaData
    {
        public List<Descent> Descents;
        public List<Characteristic> Characteristics;
        public List<Weapon> Weapons;
        public List<Armor> Armors;
        public List<Magic> Magic; 
    }
}
