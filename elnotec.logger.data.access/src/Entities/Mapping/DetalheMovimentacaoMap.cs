/*
 * Maps DetalheMovimentacao to TB_MOVIMENTACAO_DETALHE with Entity Framework's fluent API and binds
 * each property to its column. Table and column names are required text of up to 100 characters.
 * The column value gets no length rule here, so it follows the model's conventions.
 */
using elnotec.logger.data.access.Entities;
using System.Data.Entity.ModelConfiguration;

namespace elnotec.logger.data.access.Entities.Mapping
{
    public class DetalheMovimentacaoMap : EntityTypeConfiguration<DetalheMovimentacao>
    {
        public DetalheMovimentacaoMap()
        {
            // Primary Key
            this.HasKey(t => t.Id);

            // Properties
            this.Property(t => t.Tabela)
                .IsRequired()
                .HasMaxLength(100);

            this.Property(t => t.NomeColuna)
                .IsRequired()
                .HasMaxLength(100);

            // Table & Column Mappings
            this.ToTable("TB_MOVIMENTACAO_DETALHE");
            this.Property(t => t.Id).HasColumnName("CD_MOVIMENTACAO_DETALHE");
            // CD_MOVIMENTACAO backs the required relationship below. A detail cannot exist without
            // its movement, which reaches its details through DetalhesMovimentacao.
            this.Property(t => t.IdMovimentacao).HasColumnName("CD_MOVIMENTACAO");
            this.Property(t => t.Tabela).HasColumnName("NM_TABELA");
            this.Property(t => t.NomeColuna).HasColumnName("NM_COLUNA");
            this.Property(t => t.ValorColuna).HasColumnName("VL_COLUNA");

            // Relationships
            this.HasRequired(t => t.Movimentacao)
                .WithMany(t => t.DetalhesMovimentacao)
                .HasForeignKey(d => d.IdMovimentacao);
        }
    }
}
