/*
 * Maps TipoMovimentacao to TB_MOVIMENTACAO_TIPO with Entity Framework's fluent API. Each
 * Movimentacao must reference one of these rows.
 */
using elnotec.logger.data.access.Entities;
using System.Data.Entity.ModelConfiguration;

namespace elnotec.logger.data.access.Entities.Mapping
{
    public class TipoMovimentacaoMap : EntityTypeConfiguration<TipoMovimentacao>
    {
        public TipoMovimentacaoMap()
        {
            // Primary Key
            this.HasKey(t => t.Id);

            // Properties
            this.Property(t => t.Descricao)
                .IsRequired()
                .HasMaxLength(30);

            // Table & Column Mappings
            this.ToTable("TB_MOVIMENTACAO_TIPO");
            this.Property(t => t.Id).HasColumnName("CD_MOVIMENTACAO_TIPO");
            // Descriptions are mandatory and capped at 30 characters, so longer type names are
            // rejected on save.
            this.Property(t => t.Descricao).HasColumnName("DS_MOVIMENTACAO_TIPO");
        }
    }
}
