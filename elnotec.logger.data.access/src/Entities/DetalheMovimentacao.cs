/*
 * Records one Tabela, NomeColuna and ValorColuna entry under a Movimentacao, linked by
 * IdMovimentacao; Tabela and NomeColuna carry Required, while ValorColuna may stay null.
 */
namespace elnotec.logger.data.access.Entities
{
    using elnotec.logger.data.access.Helpers.Attributes;
    using System.ComponentModel.DataAnnotations;

    public class DetalheMovimentacao
    {
        public long Id { get; set; }
        public long IdMovimentacao { get; set; }
        [Required]
        public string Tabela { get; set; }
        [Required]
        public string NomeColuna { get; set; }
        public string ValorColuna { get; set; }
        [CSVIgnore]
        public virtual Movimentacao Movimentacao { get; set; }
    }
}
