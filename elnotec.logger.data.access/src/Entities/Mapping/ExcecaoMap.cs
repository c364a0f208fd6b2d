/*
 * Maps the Excecao entity to TB_EXCECAO with Entity Framework's fluent API. It sets the key,
 * column names and text rules, and adds an optional link to a session history row.
 */
using elnotec.logger.data.access.Entities;
using System.Data.Entity.ModelConfiguration;

namespace elnotec.logger.data.access.Entities.Mapping
{
    public class ExcecaoMap : EntityTypeConfiguration<Excecao>
    {
        public ExcecaoMap()
        {
            // Primary Key
            this.HasKey(t => t.Id);

            // Properties
            this.Property(t => t.Nome)
                .IsRequired()
                .HasMaxLength(100);

            this.Property(t => t.Origem)
                .IsRequired()
                .HasMaxLength(300);

            // Stack trace and message are required, but no length cap is set for them, so their
            // size follows the provider's default for unbounded strings.
            this.Property(t => t.StackTrace)
                .IsRequired();

            this.Property(t => t.Mensagem)
                .IsRequired();

            // Table & Column Mappings
            this.ToTable("TB_EXCECAO");
            this.Property(t => t.Id).HasColumnName("CD_EXCECAO");
            // HasOptional below lets CD_HISTORICO_SESSAO stay null, so an exception can be stored
            // without a session. The session lists its exceptions in Excecoes.
            this.Property(t => t.IdHistoricoSessao).HasColumnName("CD_HISTORICO_SESSAO");
            this.Property(t => t.Nome).HasColumnName("NM_EXCECAO");
            this.Property(t => t.Origem).HasColumnName("DS_ORIGEM");
            this.Property(t => t.StackTrace).HasColumnName("DS_STACK_TRACE");
            this.Property(t => t.Mensagem).HasColumnName("DS_MENSAGEM");
            this.Property(t => t.Data).HasColumnName("DT_EXCECAO");

            // Relationships
            this.HasOptional(t => t.HistoricoSessao)
                .WithMany(t => t.Excecoes)
                .HasForeignKey(d => d.IdHistoricoSessao);
        }
    }
}
