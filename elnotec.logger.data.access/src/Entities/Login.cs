/*
 * Holds one Descricao and Valor pair for a HistoricoSessao; unlike Excecao, its IdHistoricoSessao
 * is a non-nullable long, while its own Id is an int.
 */
namespace elnotec.logger.data.access.Entities
{
    using elnotec.logger.data.access.Helpers.Attributes;
    using System.ComponentModel.DataAnnotations;

    public class Login
    {
        public int Id { get; set; }
        public long IdHistoricoSessao { get; set; }
        [Required]
        public string Descricao { get; set; }
        public string Valor { get; set; }
        [CSVIgnore]
        public virtual HistoricoSessao HistoricoSessao { get; set; }
    }
}
