/*
 * Holds a name and a value as two settable strings.
 */
using System;

namespace elnotec.logger.data.access.Entities.Auxiliaries
{
    public class SearchField
    {
        public String name { get; set; }
        public String value { get; set; }
    }
}
