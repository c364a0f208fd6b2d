/*
 * Lookup row keyed by a byte Id, so at most 256 values, with a Descricao; Movimentacoes collects
 * the Movimentacao rows carrying that IdTipoMovimentacao.
 */
namespace elnotec.logger.data.access.Entities
{
    using elnotec.logger.data.access.Helpers.Attributes;
    using System.Collections.Generic;

    public class TipoMovimentacao
    {
        public TipoMovimentacao()
        {
            this.Movimentacoes = new List<Movimentacao>();
        }

        public byte Id { get; set; }
        public string Descricao { get; set; }
        [CSVIgnore]
        public virtual ICollection<Movimentacao> Movimentacoes { get; set; }
    }
}
