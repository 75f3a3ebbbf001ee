/*
 * Plain record of one reading: an id, an optional date, and minimum, maximum, heart rate and note,
 * all kept as text.
 */
using System;

namespace Beans
{
    public class MisurePressione
    {
        public string Id { get; set; }
        public DateTime? DataEsecuzione { get; set; }
        public string Minima { get; set; }
        public string Massima { get; set; }
        public string FrequenzaCardiaca { get; set; }
        public string Nota { get; set; }
    }
}
