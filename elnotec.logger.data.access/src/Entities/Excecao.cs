/*
 * Stores an exception's Nome, Origem, StackTrace and Mensagem with its Data; IdHistoricoSessao is
 * nullable, so a row can exist without a HistoricoSessao.
 */
namespace elnotec.logger.data.access.Entities
{
    using System;

    public class Excecao
    {
        public long Id { get; set; }
        public long? IdHistoricoSessao { get; set; }
        public string Nome { get; set; }
        public string Origem { get; set; }
        public string StackTrace { get; set; }
        public string Mensagem { get; set; }
        public DateTime Data { get; set; }
        public virtual HistoricoSessao HistoricoSessao { get; set; }
    }
}
