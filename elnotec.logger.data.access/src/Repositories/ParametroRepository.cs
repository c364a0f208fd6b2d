using elnotec.logger.data.access.Entities;

namespace elnotec.logger.data.access.Repositories
{
    /// <summary>
    /// Repository for request and response parameters, with only the base behaviour.
    /// </summary>
    public class ParametroRepository : RepositoryBase<Parametro>
    {
        public ParametroRepository(string stringConexao) : base(stringConexao)
        {
        }
    }
}
