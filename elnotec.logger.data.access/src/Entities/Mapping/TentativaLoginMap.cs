/*
 * Maps TentativaLogin to TB_TENTATIVA_LOGIN with Entity Framework's fluent API and ties each
 * attempt to one login type. Its parameters attach from ParametroTentativaLoginMap.
 */
using elnotec.logger.data.access.Entities;
using System.Data.Entity.ModelConfiguration;

namespace elnotec.logger.data.access.Entities.Mapping
{
    public class TentativaLoginMap : EntityTypeConfiguration<TentativaLogin>
    {
        public TentativaLoginMap()
        {
            // Primary Key
            this.HasKey(t => t.Id);

            // Table & Column Mappings
            this.ToTable("TB_TENTATIVA_LOGIN");
            // No length or required rules are set in this map, so these columns keep the model's
            // conventions. Every attempt must reference an existing login type.
            this.Property(t => t.IdTipoLogin).HasColumnName("CD_TIPO_LOGIN");
            this.Property(t => t.Id).HasColumnName("CD_TENTATIVA_LOGIN");
            this.Property(t => t.Data).HasColumnName("DT_TENTATIVA_LOGIN");
            this.Property(t => t.Sucesso).HasColumnName("FL_SUCESSO");

            // Relationships
            this.HasRequired(t => t.TipoLogin)
                .WithMany(t => t.TentativasLogin)
                .HasForeignKey(d => d.IdTipoLogin);
        }
    }
}
