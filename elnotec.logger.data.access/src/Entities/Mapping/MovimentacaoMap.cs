/*
 * Maps Movimentacao to TB_MOVIMENTACAO with Entity Framework's fluent API. Each movement links to
 * an optional session and a required movement type. Its details attach from DetalheMovimentacaoMap
 * through DetalhesMovimentacao.
 */
using elnotec.logger.data.access.Entities;
using System.Data.Entity.ModelConfiguration;

namespace elnotec.logger.data.access.Entities.Mapping
{
    public class MovimentacaoMap : EntityTypeConfiguration<Movimentacao>
    {
        public MovimentacaoMap()
        {
            // Primary Key
            this.HasKey(t => t.Id);

            // Properties
            this.Property(t => t.Descricao)
                .IsRequired()
                .HasMaxLength(150);

            // Table & Column Mappings
            this.ToTable("TB_MOVIMENTACAO");
            this.Property(t => t.Id).HasColumnName("CD_MOVIMENTACAO");
            // The session relationship below is optional, so a movement may be stored with this
            // column null.
            this.Property(t => t.IdHistoricoSessao).HasColumnName("CD_HISTORICO_SESSAO");
            this.Property(t => t.IdTipoMovimentacao).HasColumnName("CD_MOVIMENTACAO_TIPO");
            this.Property(t => t.Descricao).HasColumnName("DS_MOVIMENTACAO");
            this.Property(t => t.Data).HasColumnName("DT_MOVIMENTACAO");

            // Relationships
            this.HasOptional(t => t.HistoricoSessao)
                .WithMany(t => t.Movimentacoes)
                .HasForeignKey(d => d.IdHistoricoSessao);
            // The type link is required, so CD_MOVIMENTACAO_TIPO must name an existing
            // TB_MOVIMENTACAO_TIPO row.
            this.HasRequired(t => t.TipoMovimentacao)
                .WithMany(t => t.Movimentacoes)
                .HasForeignKey(d => d.IdTipoMovimentacao);
        }
    }
}
