/*
 * Maps TipoLogin to TB_LOGIN_TIPO with Entity Framework's fluent API. Login attempts reference
 * these rows through TentativaLoginMap.
 */
using elnotec.logger.data.access.Entities;
using System.Data.Entity.ModelConfiguration;

namespace elnotec.logger.data.access.Entities.Mapping
{
    public class TipoLoginMap : EntityTypeConfiguration<TipoLogin>
    {
        public TipoLoginMap()
        {
            // Primary Key
            this.HasKey(t => t.Id);

            // Properties
            this.Property(t => t.Descricao)
                .IsRequired()
                .HasMaxLength(50);

            // Table & Column Mappings
            this.ToTable("TB_LOGIN_TIPO");
            this.Property(t => t.Id).HasColumnName("CD_LOGIN_TIPO");
            // The description is mandatory and capped at 50 characters, so longer values are
            // rejected on save.
            this.Property(t => t.Descricao).HasColumnName("DS_LOGIN_TIPO");
        }
    }
}
