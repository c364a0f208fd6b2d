/*
 * Maps Requisicao to TB_REQUISICAO with Entity Framework's fluent API. It sets column names,
 * length rules for the URL and method, and an optional session link. Parameters attach to a
 * request from ParametroMap through Parametros.
 */
using elnotec.logger.data.access.Entities;
using System.Data.Entity.ModelConfiguration;

namespace elnotec.logger.data.access.Entities.Mapping
{
    public class RequisicaoMap : EntityTypeConfiguration<Requisicao>
    {
        public RequisicaoMap()
        {
            // Primary Key
            this.HasKey(t => t.Id);

            // Properties
            this.Property(t => t.Url)
                .IsRequired()
                .HasMaxLength(300);

            // Metodo allows up to ten characters, enough for DELETE, OPTIONS or PROPPATCH.
            this.Property(t => t.Metodo)
                .IsRequired()
                .HasMaxLength(10);

            // Table & Column Mappings
            this.ToTable("TB_REQUISICAO");
            this.Property(t => t.Id).HasColumnName("CD_REQUISICAO");
            // The session relationship below is optional, so a request may be stored with this
            // column null.
            this.Property(t => t.IdHistoricoSessao).HasColumnName("CD_HISTORICO_SESSAO");
            // URLs longer than 300 characters do not fit this column and are rejected on save.
            this.Property(t => t.Url).HasColumnName("DS_URL");
            this.Property(t => t.Metodo).HasColumnName("DS_METODO");
            this.Property(t => t.Data).HasColumnName("DT_REQUISICAO");

            // Relationships
            this.HasOptional(t => t.HistoricoSessao)
                .WithMany(t => t.Requisicoes)
                .HasForeignKey(d => d.IdHistoricoSessao);
        }
    }
}
