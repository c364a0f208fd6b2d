/*
 * Maps Parametro to TB_PARAMETRO with Entity Framework's fluent API. It places each parameter in
 * three relationships: an optional parent forming a tree through Pai and Filhos, a required
 * request, and an optional response. The request and the response each list their parameters in
 * Parametros.
 */
using elnotec.logger.data.access.Entities;
using System.Data.Entity.ModelConfiguration;

namespace elnotec.logger.data.access.Entities.Mapping
{
    public class ParametroMap : EntityTypeConfiguration<Parametro>
    {
        public ParametroMap()
        {
            // Primary Key
            this.HasKey(t => t.Id);

            // Properties
            this.Property(t => t.Nome)
                .IsRequired()
                .HasMaxLength(100);

            // Table & Column Mappings
            this.ToTable("TB_PARAMETRO");
            this.Property(t => t.Id).HasColumnName("CD_PARAMETRO");
            // A null CD_PARAMETRO_PAI marks a top-level parameter, and children point at a parent
            // row in the same table.
            this.Property(t => t.IdPai).HasColumnName("CD_PARAMETRO_PAI");
            this.Property(t => t.IdRequisicao).HasColumnName("CD_REQUISICAO");
            this.Property(t => t.IdResposta).HasColumnName("CD_RESPOSTA");
            this.Property(t => t.Nome).HasColumnName("NM_PARAMETRO");
            this.Property(t => t.Valor).HasColumnName("VL_PARAMETRO");
            this.Property(t => t.Cabecalho).HasColumnName("FL_CABECALHO");
            this.Property(t => t.ParametroResposta).HasColumnName("FL_RESPOSTA");

            // Relationships
            this.HasOptional(t => t.Pai)
                .WithMany(t => t.Filhos)
                .HasForeignKey(d => d.IdPai);
            // A parameter always belongs to a request, even when it also belongs to a response.
            this.HasRequired(t => t.Requisicao)
                .WithMany(t => t.Parametros)
                .HasForeignKey(d => d.IdRequisicao);
            this.HasOptional(t => t.Resposta)
                .WithMany(t => t.Parametros)
                .HasForeignKey(d => d.IdResposta);
        }
    }
}
