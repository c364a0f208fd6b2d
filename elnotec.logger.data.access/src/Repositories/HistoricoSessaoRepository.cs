using elnotec.logger.data.access.Entities;
using System.Linq;

namespace elnotec.logger.data.access.Repositories
{
    public class HistoricoSessaoRepository : RepositoryBase<HistoricoSessao>
    {
        public HistoricoSessaoRepository(string stringConexao) : base(stringConexao)
        {
        }

        /// <summary>
        /// Returns the Id of the first session whose internal token matches, or null for an
        /// unknown token.
        /// </summary>
        public long? ObterPorToken(string token)
        {
            var historico = context.HistoricosSessoes.FirstOrDefault(x => x.TokenInterno == token);
            return historico?.Id;
        }
    }
}
