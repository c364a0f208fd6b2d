/*
 * Exposes DetalheMovimentacao rows through the base repository, adding nothing beyond handing it
 * the connection string.
 */
using elnotec.logger.data.access.Entities;

namespace elnotec.logger.data.access.Repositories
{
    public class DetalheMovimentacaoRepository : RepositoryBase<DetalheMovimentacao>
    {
        public DetalheMovimentacaoRepository(string stringConexao) : base(stringConexao)
        {
        }
    }
}
