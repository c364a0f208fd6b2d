/*
 * Maps Resposta to TB_RESPOSTA with Entity Framework's fluent API, naming its key, status, date
 * and flag columns. No relationship is declared here; ParametroMap attaches parameters to a
 * response through its optional CD_RESPOSTA link.
 */
using elnotec.logger.data.access.Entities;
using System.Data.Entity.ModelConfiguration;

namespace elnotec.logger.data.access.Entities.Mapping
{
    public class RespostaMap : EntityTypeConfiguration<Resposta>
    {
        public RespostaMap()
        {
            // Primary Key
            this.HasKey(t => t.Id);

            // Properties
            this.Property(t => t.Status)
                .IsRequired()
                .HasMaxLength(3);

            // Table & Column Mappings
            this.ToTable("TB_RESPOSTA");
            this.Property(t => t.Id).HasColumnName("CD_RESPOSTA");
            this.Property(t => t.Status).HasColumnName("NR_STATUS");
            this.Property(t => t.Data).HasColumnName("DT_RESPOSTA");
            this.Property(t => t.Erro).HasColumnName("FL_ERRO");
        }
    }
}
