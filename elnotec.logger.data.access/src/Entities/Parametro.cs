/*
 * Models a Nome and Valor entry that belongs to a Requisicao through IdRequisicao, can also point
 * to a Resposta, forms a tree through IdPai, Pai and Filhos, and owns Arquivo rows.
 */
namespace elnotec.logger.data.access.Entities
{
    using elnotec.logger.data.access.Helpers.Attributes;
    using System.Collections.Generic;

    public class Parametro
    {
        public Parametro()
        {
            this.Arquivos = new List<Arquivo>();
            this.Filhos = new List<Parametro>();
        }

        public long Id { get; set; }
        /// <summary>
        /// Null here marks a root entry; a child holds its parent's Id.
        /// </summary>
        public long? IdPai { get; set; }
        public long IdRequisicao { get; set; }
        public long? IdResposta { get; set; }
        public string Nome { get; set; }
        public string Valor { get; set; }
        public bool Cabecalho { get; set; }
        public bool ParametroResposta { get; set; }
        [CSVIgnore]
        public virtual Parametro Pai { get; set; }
        [CSVIgnore]
        public virtual Requisicao Requisicao { get; set; }
        public virtual Resposta Resposta { get; set; }
        public virtual ICollection<Arquivo> Arquivos { get; set; }
        [CSVIgnore]
        public virtual ICollection<Parametro> Filhos { get; set; }
    }
}
