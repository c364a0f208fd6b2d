/*
 * Entity Framework 6 context that gives the logger's data access layer thirteen typed entity sets.
 * The constructor's connection string or name picks the database, and OnModelCreating builds the
 * model from the explicit mapping classes. With no database initializer set, the schema must
 * already exist, and EF will neither create nor check it.
 */
using Entities = elnotec.logger.data.access.Entities;

using System.Data.Entity;

namespace elnotec.logger.data.access.Contexts
{
    public class LoggerContext : DbContext
    {
        static LoggerContext()
        {
            // This runs once per AppDomain, before the first instance is built. Passing null turns
            // off EF's create-if-missing step and its model compatibility check, so a schema
            // mismatch shows up only as a query or save error.
            Database.SetInitializer<LoggerContext>(null);
        }

        public LoggerContext(string stringConexao) : base(stringConexao)
        {
            // With lazy loading off, navigation properties stay null or empty unless they are
            // loaded through Include or explicitly, so callers must ask for related data up front.
            Configuration.LazyLoadingEnabled = false;
        }

        public DbSet<Entities.Arquivo> Arquivos { get; set; }
        public DbSet<Entities.DetalheMovimentacao> DetalhesMovimentacoes { get; set; }
        public DbSet<Entities.Excecao> Excecoes { get; set; }
        public DbSet<Entities.HistoricoSessao> HistoricosSessoes { get; set; }
        public DbSet<Entities.Login> Logins { get; set; }
        public DbSet<Entities.Movimentacao> Movimentacoes { get; set; }
        public DbSet<Entities.Parametro> Parametros { get; set; }
        public DbSet<Entities.ParametroTentativaLogin> ParametrosTentativasLogins { get; set; }
        public DbSet<Entities.Requisicao> Requisicoes { get; set; }
        public DbSet<Entities.Resposta> Respostas { get; set; }
        public DbSet<Entities.TentativaLogin> TentativasLogins { get; set; }
        public DbSet<Entities.TipoLogin> TiposLogins { get; set; }
        public DbSet<Entities.TipoMovimentacao> TiposMovimentacoes { get; set; }

        /// <summary>
        /// EF calls this once per context type and caches the model. Each DbSet above has its map
        /// registered here, so a new entity needs an entry in both places.
        /// </summary>
        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            modelBuilder.Configurations.Add(new Entities.Mapping.ArquivoMap());
            modelBuilder.Configurations.Add(new Entities.Mapping.DetalheMovimentacaoMap());
            modelBuilder.Configurations.Add(new Entities.Mapping.ExcecaoMap());
            modelBuilder.Configurations.Add(new Entities.Mapping.HistoricoSessaoMap());
            modelBuilder.Configurations.Add(new Entities.Mapping.LoginMap());
            modelBuilder.Configurations.Add(new Entities.Mapping.MovimentacaoMap());
            modelBuilder.Configurations.Add(new Entities.Mapping.ParametroMap());
            modelBuilder.Configurations.Add(new Entities.Mapping.ParametroTentativaLoginMap());
            modelBuilder.Configurations.Add(new Entities.Mapping.RequisicaoMap());
            modelBuilder.Configurations.Add(new Entities.Mapping.RespostaMap());
            modelBuilder.Configurations.Add(new Entities.Mapping.TentativaLoginMap());
            modelBuilder.Configurations.Add(new Entities.Mapping.TipoLoginMap());
            modelBuilder.Configurations.Add(new Entities.Mapping.TipoMovimentacaoMap());
        }
    }
}
