/*
 * Holds a Nome, Formato and Caminho row tied to one Parametro through IdParametro; the Parametro
 * reference is tagged CSVIgnore.
 */
namespace elnotec.logger.data.access.Entities
{
    using elnotec.logger.data.access.Helpers.Attributes;

    public class Arquivo
    {
        public long Id { get; set; }
        public long IdParametro { get; set; }
        public string Nome { get; set; }
        public string Formato { get; set; }
        public string Caminho { get; set; }
        [CSVIgnore]
        public virtual Parametro Parametro { get; set; }
    }
}
