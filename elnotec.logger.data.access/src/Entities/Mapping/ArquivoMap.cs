/*
 * Maps the Arquivo entity to table TB_ARQUIVO with Entity Framework's fluent API. It sets the key,
 * required text columns with length caps, column names and a required link to a Parametro.
 */
using elnotec.logger.data.access.Entities;
using System.Data.Entity.ModelConfiguration;

namespace elnotec.logger.data.access.Entities.Mapping
{
    public class ArquivoMap : EntityTypeConfiguration<Arquivo>
    {
        public ArquivoMap()
        {
            // Primary Key
            this.HasKey(t => t.Id);

            // Properties
            this.Property(t => t.Nome)
                .IsRequired()
                .HasMaxLength(100);

            this.Property(t => t.Formato)
                .IsRequired()
                .HasMaxLength(4);

            this.Property(t => t.Caminho)
                .IsRequired()
                .HasMaxLength(300);

            // Table & Column Mappings
            this.ToTable("TB_ARQUIVO");
            // Repeated Property calls on one member add to a single configuration, so these column
            // names combine with the length rules above.
            this.Property(t => t.Id).HasColumnName("CD_ARQUIVO");
            // CD_PARAMETRO is the foreign key of the required relationship below. Every file must
            // point at an existing parameter, which lists its files in Arquivos.
            this.Property(t => t.IdParametro).HasColumnName("CD_PARAMETRO");
            this.Property(t => t.Nome).HasColumnName("NM_ARQUIVO");
            this.Property(t => t.Formato).HasColumnName("DS_FORMATO");
            this.Property(t => t.Caminho).HasColumnName("DS_CAMINHO");

            // Relationships
            this.HasRequired(t => t.Parametro)
                .WithMany(t => t.Arquivos)
                .HasForeignKey(d => d.IdParametro);
        }
    }
}
