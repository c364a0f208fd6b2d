/*
 * Holds a Status string, Data and an Erro flag; Parametro rows refer to it through their nullable
 * IdResposta and are gathered in Parametros.
 */
namespace elnotec.logger.data.access.Entities
{
    using elnotec.logger.data.access.Helpers.Attributes;
    using System;
    using System.Collections.Generic;

    public class Resposta
    {
        public Resposta()
        {
            this.Parametros = new List<Parametro>();
        }

        public long Id { get; set; }
        public string Status { get; set; }
        public DateTime Data { get; set; }
        public bool Erro { get; set; }
        [CSVIgnore]
        public virtual ICollection<Parametro> Parametros { get; set; }
    }
}
