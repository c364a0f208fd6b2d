/*
 * Stores one Descricao and Valor pair for a TentativaLogin, keyed by IdTentativaLogin, with a
 * Cabecalho flag; the back reference to TentativaLogin is tagged CSVIgnore.
 */
namespace elnotec.logger.data.access.Entities
{
    using elnotec.logger.data.access.Helpers.Attributes;
    using System.ComponentModel.DataAnnotations;

    public class ParametroTentativaLogin
    {
        public long Id { get; set; }
        public long IdTentativaLogin { get; set; }
        [Required]
        public string Descricao { get; set; }
        public string Valor { get; set; }
        [Required]
        public bool Cabecalho { get; set; }
        [CSVIgnore]
        public virtual TentativaLogin TentativaLogin { get; set; }
    }
}
