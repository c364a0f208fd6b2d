/*
 * Specializes the generic repository for Requisicao, loading each request with its session history
 * and logins and clearing the back-references from those objects to requests. The listing applies
 * a login-based "Nome" filter before the generic filters, then replaces each request's parameters
 * with a batch of header parameters. The single lookup loads all parameters of one request, with
 * responses and files, as a flat list that MontarParametros can build into a tree.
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
    public class RequisicaoRepository : RepositoryBase<Requisicao>
    {
        public RequisicaoRepository(string stringConexao) : base(stringConexao)
        {
            
        }

        /// <summary>
        /// Newest requests come first; paging follows the base rules, with both values zero
        /// returning all rows.
        /// </summary>
        public override List<Requisicao> ListarTodos(ref PagingInfo pagingInfo, List<SearchField> parametrosFiltro = null)
        {
            int pagina = pagingInfo.PaginaAtual;
            int itensPorPagina = pagingInfo.ItensPorPagina;

            var query = from c in context.Requisicoes.Include(t => t.HistoricoSessao.Logins).OrderByDescending(t => t.Id)
                        select c;

            // Only the first "Nome" entry is handled here, then removed from the caller's list so
            // the generic filter never receives it; any repeated "Nome" entry still goes to
            // Filtros.
            if (parametrosFiltro != null && parametrosFiltro.Any(p => p.name == "Nome"))
            {
                var parametro = parametrosFiltro.Where(p => p.name == "Nome").FirstOrDefault();

                query = from pj in query.Where(x => x.HistoricoSessao.Logins.Any(l => l.Descricao == "Nome" && l.Valor.Contains(parametro.value)))
                        select pj;

                parametrosFiltro.Remove(parametro);
            }

            if (parametrosFiltro != null && parametrosFiltro.Count > 0)
            {
                query = from c in query.Where(Filtros(parametrosFiltro))
                        select c;
            }

            List<Requisicao> lista;

            if (pagina == 0 && itensPorPagina == 0)
            {
                lista = query.ToList();
            }
            else
            {
                var skip = (pagina - 1) * itensPorPagina;
                pagingInfo.TotalItens = query.Count();
                lista = query.Skip(() => skip).Take(() => itensPorPagina).ToList();
            }

            // Select runs here only for its side effects, and the trailing ToList is what makes it
            // execute; without it no reference would be cleared.
            lista.Select(r =>
            {
                if (r.HistoricoSessao != null)
                {
                    r.HistoricoSessao.Requisicoes.Clear();
                    r.HistoricoSessao.Logins.Select(l =>
                    {
                        l.HistoricoSessao = null;
                        return l;
                    }).ToList();
                }

                if (r.Parametros != null && r.Parametros.Any())
                {
                    r.Parametros.Select(p =>
                    {
                        p.Requisicao = null;
                        return p;
                    }).ToList();
                }

                return r;
            }).ToList();

            List<long> idsRequisicoes = lista.Select(r => r.Id).ToList();
            // Replaces each request's parameters with header parameters only, loaded in one query
            // for the whole page; untracked, so they are not linked back to the requests.
            var parametros = context.Parametros.AsNoTracking().Where(p => idsRequisicoes.Contains(p.IdRequisicao) && p.Cabecalho == true).ToList();

            foreach (var requisicao in lista)
            {
                requisicao.Parametros = parametros.Where(p => p.IdRequisicao == requisicao.Id).ToList();
            }

            return lista;
        }

        /// <summary>
        /// Obter por chave com todos filhos
        /// </summary>
        public override Requisicao ObterPorChave(long chave)
        {
            // Only this long overload is overridden, so lookups by byte or int still use the base
            // Find without these includes.
            var query = from c in context.Requisicoes.Include(t => t.HistoricoSessao.Logins).Where(m => m.Id == chave)
                        select c;

            var requisicao = query.SingleOrDefault();

            // A key with no row makes requisicao null, which is returned as it is.
            if (requisicao == null)
            {
                return null;
            }

            if (requisicao.HistoricoSessao != null)
            {
                requisicao.HistoricoSessao.Requisicoes.Clear();
                requisicao.HistoricoSessao.Logins.Select(l =>
                {
                    l.HistoricoSessao = null;
                    return l;
                }).ToList();
            }

            // Unlike the listing, this loads every parameter of the request, not just headers;
            // Filhos is then reset to an empty list and Pai cleared, leaving a flat list with no
            // parent links.
            var queryParam = from c in context.Parametros.Include(p => p.Resposta).Include(p => p.Arquivos).Where(p => p.IdRequisicao == chave)
                             select c;

            var parametros = queryParam.ToList();

            parametros.Select(p =>
            {
                p.Filhos = new List<Parametro>();
                p.Pai = null;
                return p;
            }).ToList();

            requisicao.Parametros = parametros;

            return requisicao;
        }

        /// <summary>
        /// Recursively appends to Filhos each parameter whose IdPai equals this one's Id, e.g. A
        /// (Id 1), B (Id 2, IdPai 1), C (IdPai 2) gives A.Filhos [B] and B.Filhos [C]; it appends,
        /// so Filhos should start empty, as ObterPorChave leaves it.
        /// </summary>
        public Parametro MontarParametros(Parametro parametro, List<Parametro> parametros)
        {
            foreach (var filho in parametros.Where(p => p.IdPai == parametro.Id))
            {
                parametro.Filhos.Add(MontarParametros(filho, parametros));
            }

            return parametro;
        }
    }
}
