/*
 * Describes one Movimentacao with a Descricao and Data, typed through the byte IdTipoMovimentacao
 * and optionally tied to a HistoricoSessao; its DetalheMovimentacao children hold per-column
 * values.
 */
namespace elnotec.logger.data.access.Entities
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations;

    public class Movimentacao
    {
        public Movimentacao()
        {
            this.DetalhesMovimentacao = new List<DetalheMovimentacao>();
        }

        public long Id { get; set; }
        public long? IdHistoricoSessao { get; set; }
        public byte IdTipoMovimentacao { get; set; }
        [Required]
        public string Descricao { get; set; }
        [Required]
        public DateTime Data { get; set; }
        public virtual HistoricoSessao HistoricoSessao { get; set; }
        public virtual TipoMovimentacao TipoMovimentacao { get; set; }
        /// <summary>
        /// Starts empty from the constructor, so details can be appended directly.
        /// </summary>
        public virtual List<DetalheMovimentacao> DetalhesMovimentacao { get; set; }
    }
}
