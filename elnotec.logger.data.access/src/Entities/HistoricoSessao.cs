/*
 * Acts as the parent that Login, Excecao, Movimentacao and Requisicao rows point back to through
 * their IdHistoricoSessao keys, carrying DataSessao, an optional DataExpiracao and two token
 * strings.
 */
namespace elnotec.logger.data.access.Entities
{
    using elnotec.logger.data.access.Helpers.Attributes;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations;

    public class HistoricoSessao
    {
        /// <summary>
        /// Starts every collection as an empty List so callers can add children right after
        /// construction without a null check.
        /// </summary>
        public HistoricoSessao()
        {
            this.Excecoes = new List<Excecao>();
            this.Logins = new List<Login>();
            this.Movimentacoes = new List<Movimentacao>();
            this.Requisicoes = new List<Requisicao>();
        }

        public long Id { get; set; }
        [Required]
        public DateTime DataSessao { get; set; }
        public DateTime? DataExpiracao { get; set; }
        public string TokenInterno { get; set; }
        public string TokenExterno { get; set; }
        public virtual ICollection<Login> Logins { get; set; }
        [CSVIgnore]
        public virtual ICollection<Excecao> Excecoes { get; set; }
        [CSVIgnore]
        public virtual ICollection<Movimentacao> Movimentacoes { get; set; }
        [CSVIgnore]
        public virtual ICollection<Requisicao> Requisicoes { get; set; }
    }
}
