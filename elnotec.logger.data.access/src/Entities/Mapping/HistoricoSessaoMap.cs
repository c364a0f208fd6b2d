/*
 * Maps HistoricoSessao to TB_HISTORICO_SESSAO with Entity Framework's fluent API, naming its key,
 * date and token columns. It declares no relationships itself; the Login, Movimentacao, Requisicao
 * and Excecao maps point at it through CD_HISTORICO_SESSAO.
 */
using elnotec.logger.data.access.Entities;
using System.Data.Entity.ModelConfiguration;

namespace elnotec.logger.data.access.Entities.Mapping
{
    public class HistoricoSessaoMap : EntityTypeConfiguration<HistoricoSessao>
    {
        public HistoricoSessaoMap()
        {
            // Primary Key
            this.HasKey(t => t.Id);

            // Properties
            this.Property(t => t.TokenInterno)
                .HasMaxLength(300);

            // Neither token is marked required, so both may be null, and each holds up to 300
            // characters.
            this.Property(t => t.TokenExterno)
                .HasMaxLength(300);

            // Table & Column Mappings
            this.ToTable("TB_HISTORICO_SESSAO");
            this.Property(t => t.Id).HasColumnName("CD_HISTORICO_SESSAO");
            this.Property(t => t.DataSessao).HasColumnName("DT_HISTORICO_SESSAO");
            this.Property(t => t.DataExpiracao).HasColumnName("DT_EXPIRACAO");
            this.Property(t => t.TokenInterno).HasColumnName("NR_TOKEN_INTERNO");
            this.Property(t => t.TokenExterno).HasColumnName("NR_TOKEN_EXTERNO");
        }
    }
}
