/*
 * A name and value pair, copied field by field into the data-access SearchField by
 * ConvertSeachFieldToDataAcess.
 */
namespace elnotec.logger.Auxiliaries
{
    public class SearchField
    {
        public string name { get; set; }
        public string value { get; set; }
    }
}
