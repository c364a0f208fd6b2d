/*
 * Maps Login to TB_LOGIN with Entity Framework's fluent API and ties each row to one session
 * history entry.
 */
using elnotec.logger.data.access.Entities;
using System.Data.Entity.ModelConfiguration;

namespace elnotec.logger.data.access.Entities.Mapping
{
    public class LoginMap : EntityTypeConfiguration<Login>
    {
        public LoginMap()
        {
            // Primary Key
            this.HasKey(t => t.Id);

            // Properties
            this.Property(t => t.Descricao)
                .IsRequired()
                .HasMaxLength(100);

            // Valor has a length cap but, unlike Descricao, no IsRequired, so it may be left null.
            this.Property(t => t.Valor)
                .HasMaxLength(300);

            // Table & Column Mappings
            this.ToTable("TB_LOGIN");
            this.Property(t => t.Id).HasColumnName("CD_LOGIN");
            this.Property(t => t.Descricao).HasColumnName("DS_LOGIN");
            this.Property(t => t.Valor).HasColumnName("VL_LOGIN");
            // Every login row needs an existing session through this key, and the session lists
            // them in Logins.
            this.Property(t => t.IdHistoricoSessao).HasColumnName("CD_HISTORICO_SESSAO");

            // Relationships
            this.HasRequired(t => t.HistoricoSessao)
                .WithMany(t => t.Logins)
                .HasForeignKey(d => d.IdHistoricoSessao);
        }
    }
}
