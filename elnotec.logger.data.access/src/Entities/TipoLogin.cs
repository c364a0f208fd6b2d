/*
 * Lookup row keyed by a byte Id with a Descricao; TentativasLogin gathers the TentativaLogin rows
 * sharing that Id and is tagged CSVIgnore.
 */
namespace elnotec.logger.data.access.Entities
{
    using elnotec.logger.data.access.Helpers.Attributes;
    using System.Collections.Generic;

    public class TipoLogin
    {
        public TipoLogin()
        {
            this.TentativasLogin = new List<TentativaLogin>();
        }

        public byte Id { get; set; }
        public string Descricao { get; set; }
        [CSVIgnore]
        public virtual ICollection<TentativaLogin> TentativasLogin { get; set; }
    }
}
