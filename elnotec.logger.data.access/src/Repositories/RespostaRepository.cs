/*
 * Exposes the generic repository operations for Resposta; the constructor only passes the
 * connection string to the base.
 */
using elnotec.logger.data.access.Contexts;
using elnotec.logger.data.access.Entities;
using elnotec.logger.data.access.Entities.Auxiliaries;
using System.Data.Entity;

namespace elnotec.logger.data.access.Repositories
{
    public class RespostaRepository : RepositoryBase<Resposta>
    {
        public RespostaRepository(string stringConexao) : base(stringConexao)
        {

        }
    }
}
