/*
 * Records one TentativaLogin with its Data, a Sucesso flag and a byte IdTipoLogin pointing at
 * TipoLogin; ParametrosTentativaLogin starts as an empty list and holds its
 * ParametroTentativaLogin rows.
 */
namespace elnotec.logger.data.access.Entities
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations;

    public class TentativaLogin
    {
        public TentativaLogin()
        {
            this.ParametrosTentativaLogin = new List<ParametroTentativaLogin>();
        }

        public long Id { get; set; }
        public byte IdTipoLogin { get; set; }
        [Required]
        public DateTime Data { get; set; }
        [Required]
        public bool Sucesso { get; set; }
        public virtual TipoLogin TipoLogin { get; set; }
        public virtual ICollection<ParametroTentativaLogin> ParametrosTentativaLogin { get; set; }
    }
}
