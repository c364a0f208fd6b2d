/*
 * Maps ParametroTentativaLogin to TB_TENTATIVA_LOGIN_PARAMETRO with Entity Framework's fluent API.
 * It names each column and attaches every row to one login attempt.
 */
using elnotec.logger.data.access.Entities;
using System.Data.Entity.ModelConfiguration;

namespace elnotec.logger.data.access.Entities.Mapping
{
    public class ParametroTentativaLoginMap : EntityTypeConfiguration<ParametroTentativaLogin>
    {
        public ParametroTentativaLoginMap()
        {
            // Primary Key
            this.HasKey(t => t.Id);

            // Properties
            this.Property(t => t.Descricao)
                .IsRequired()
                .HasMaxLength(100);

            // Table & Column Mappings
            this.ToTable("TB_TENTATIVA_LOGIN_PARAMETRO");
            this.Property(t => t.Id).HasColumnName("CD_TENTATIVA_LOGIN_PARAMETRO");
            // This key must point at an existing attempt, which lists these rows in
            // ParametrosTentativaLogin.
            this.Property(t => t.IdTentativaLogin).HasColumnName("CD_TENTATIVA_LOGIN");
            this.Property(t => t.Descricao).HasColumnName("DS_PARAMETRO");
            // Only Descricao carries rules; Valor and Cabecalho get no length or required setting
            // and keep the model's conventions.
            this.Property(t => t.Valor).HasColumnName("VL_PARAMETRO");
            this.Property(t => t.Cabecalho).HasColumnName("FL_CABECALHO");

            // Relationships
            this.HasRequired(t => t.TentativaLogin)
                .WithMany(t => t.ParametrosTentativaLogin)
                .HasForeignKey(d => d.IdTentativaLogin);
        }
    }
}
