/*
 * Lists and fetches login attempts through the generic repository, replacing its list and long-key
 * lookup so each attempt comes with its parameters and login type in one query. Both paths then
 * cut the links from those related objects back to the attempt, leaving references that point only
 * downward. Paging and filtering follow the base rules.
 */
using elnotec.logger.data.access.Contexts;
using elnotec.logger.data.access.Entities;
using elnotec.logger.data.access.Entities.Auxiliaries;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;

namespace elnotec.logger.data.access.Repositories
{
    public class TentativaLoginRepository : RepositoryBase<TentativaLogin>
    {
        public TentativaLoginRepository(string stringConexao) : base(stringConexao)
        {

        }

        /// <summary>
        /// Newest first by Id, with each attempt's parameters and login type loaded.
        /// </summary>
        public override List<TentativaLogin> ListarTodos(ref PagingInfo pagingInfo, List<SearchField> parametrosFiltro = null)
        {
            int pagina = pagingInfo.PaginaAtual;
            int itensPorPagina = pagingInfo.ItensPorPagina;

            // Ordering by descending Id gives a real order, so unlike the base list the pages are
            // stable, and Skip gets the ordering Entity Framework needs.
            var query = from c in context.TentativasLogins.Include(t => t.ParametrosTentativaLogin).Include(t => t.TipoLogin).OrderByDescending(t => t.Id)
                        select c;

            if (parametrosFiltro != null && parametrosFiltro.Count > 0)
            {
                query = from c in query.Where(Filtros(parametrosFiltro))
                        select c;
            }

            List<TentativaLogin> lista;

            // Page 0 with 0 per page returns every match and leaves TotalItens as it was.
            if (pagina == 0 && itensPorPagina == 0)
            {
                lista = query.ToList();
            }
            else
            {
                // Pages are 1-based: page 2 with 10 per page skips 10 rows.
                var skip = (pagina - 1) * itensPorPagina;
                pagingInfo.TotalItens = query.Count();
                lista = query.Skip(() => skip).Take(() => itensPorPagina).ToList();
            }
                // Clears the back-links from login type and parameters so the list serializes
                // without cycles. A null TipoLogin would throw here.
                lista.Select(t => {
                    t.TipoLogin.TentativasLogin.Clear();
                    t.ParametrosTentativaLogin.Select(d => {
                        d.TentativaLogin = null;
                        return d;
                    }).ToList();
                    return t;
                }).ToList();

            return lista;
        }

        /// <summary>
        /// Only the long overload is replaced; the byte and int overloads still use the base Find
        /// and load no related rows.
        /// </summary>
        public override TentativaLogin ObterPorChave(long chave)
        {
            var query = from c in context.TentativasLogins.Include(t => t.ParametrosTentativaLogin).Include(t => t.TipoLogin).Where(m => m.Id == chave)
                        select c;

            var log = query.SingleOrDefault();
            
            // A key with no row makes log null, which is returned as it is.
            if (log == null)
            {
                return null;
            }

            // As in ListarTodos, a null TipoLogin would throw here.
            log.TipoLogin.TentativasLogin.Clear();
            log.ParametrosTentativaLogin.Select(d => {
                d.TentativaLogin = null;
                return d;
            }).ToList();
            
            return log;
        }
    }
}
