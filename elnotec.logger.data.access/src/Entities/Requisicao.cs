/*
 * Captures a Url, Metodo and Data, optionally under a HistoricoSessao; Parametros holds the
 * Parametro rows whose IdRequisicao points here and starts empty.
 */
namespace elnotec.logger.data.access.Entities
{
    using System;
    using System.Collections.Generic;

    public class Requisicao
    {
        public Requisicao()
        {
            this.Parametros = new List<Parametro>();
        }

        public long Id { get; set; }
        public long? IdHistoricoSessao { get; set; }
        public string Url { get; set; }
        public string Metodo { get; set; }
        public DateTime Data { get; set; }
        public virtual HistoricoSessao HistoricoSessao { get; set; }
        public virtual ICollection<Parametro> Parametros { get; set; }
    }
}
