/*
 * Reads exception records together with their session and that session's logins, filters and
 * optionally pages them, then strips the back-references inside the loaded session graph. Both
 * list methods follow the same flow: build the query, apply the base class's Filtros expression,
 * either load every row or count and fetch one page, then clear the session's collections and null
 * each login's link back to it. ListarTodosCSV differs by ordering oldest first and flattening
 * text fields, and ObterPorChave applies the same clearing to a single record.
 */
using elnotec.logger.data.access.Entities.Auxiliaries;
using elnotec.logger.data.access.Entities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.Entity;
using System.Text.RegularExpressions;

namespace elnotec.logger.data.access.Repositories
{
    public class ExcecaoRepository : RepositoryBase<Excecao>
    {
        public ExcecaoRepository(string stringConexao) : base(stringConexao)
        {
        }

        public override List<Excecao> ListarTodos(ref PagingInfo pagingInfo, List<SearchField> parametrosFiltro = null)
        {
            var paginaAtual = pagingInfo.PaginaAtual;
            var nrItensPorPagina = pagingInfo.ItensPorPagina;
            // Newest first by Id; Include loads the session and its logins in the same query, and
            // the session may still be null.
            var lista = context.Excecoes.Include(t => t.HistoricoSessao.Logins).OrderByDescending(t => t.Id).Select(m => m);

            if (parametrosFiltro != null && parametrosFiltro.Count > 0)
            {
                lista = lista.Where(Filtros(parametrosFiltro)).Select(f => f);
            }

            List<Excecao> retorno;
            // Both values zero turns paging off and returns every matching row, leaving TotalItens
            // as it was.
            if (paginaAtual == 0 && nrItensPorPagina == 0)
            {
                retorno = lista.ToList();
            }
            else
            {
                // Pages start at 1: page 3 with 20 items per page skips (3 - 1) * 20 = 40 rows and
                // takes the next 20.
                var skipParam = (paginaAtual - 1) * nrItensPorPagina;
                pagingInfo.TotalItens = lista.Count();
                // Skip and Take receive lambdas, so Entity Framework sends these numbers as query
                // parameters.
                retorno = lista.Skip(() => skipParam).Take(() => nrItensPorPagina).ToList();
            }

            // The Select result is discarded; ToList only forces it to run so each entity is
            // changed in place. Each session loses its movement and exception lists, and every
            // login loses its link to the session.
            retorno.Select(e =>
            {
                if (e.HistoricoSessao != null)
                {
                    e.HistoricoSessao.Movimentacoes.Clear();
                    e.HistoricoSessao.Excecoes.Clear();
                    e.HistoricoSessao.Logins.Select(l =>
                    {
                        l.HistoricoSessao = null;
                        return l;
                    }).ToList();
                }

                return e;
            }).ToList();

            return retorno;
        }

        /// <summary>
        /// Same flow as ListarTodos, but ordered by ascending Id, with StackTrace and Mensagem rid
        /// of line breaks and semicolons.
        /// </summary>
        public List<Excecao> ListarTodosCSV(ref PagingInfo pagingInfo, List<SearchField> parametrosFiltro = null)
        {
            var paginaAtual = pagingInfo.PaginaAtual;
            var nrItensPorPagina = pagingInfo.ItensPorPagina;
            var lista = context.Excecoes.Include(t => t.HistoricoSessao.Logins).OrderBy(t => t.Id).Select(m => m);

            if (parametrosFiltro != null && parametrosFiltro.Count > 0)
            {
                lista = lista.Where(Filtros(parametrosFiltro)).Select(f => f);
            }

            List<Excecao> retorno;
            if (paginaAtual == 0 && nrItensPorPagina == 0)
            {
                retorno = lista.ToList();
            }
            else
            {
                var skipParam = (paginaAtual - 1) * nrItensPorPagina;
                pagingInfo.TotalItens = lista.Count();
                retorno = lista.Skip(() => skipParam).Take(() => nrItensPorPagina).ToList();
            }

            retorno.Select(e =>
            {
                if (e.HistoricoSessao != null)
                {
                    e.HistoricoSessao.Movimentacoes.Clear();
                    e.HistoricoSessao.Excecoes.Clear();
                    e.HistoricoSessao.Logins.Select(l =>
                    {
                        l.HistoricoSessao = null;
                        return l;
                    }).ToList();
                }

                return e;
            }).ToList();

            foreach (var obj in retorno)
            {
                // Each carriage return, line feed or semicolon is removed rather than replaced, so
                // "a;b\r\nc" becomes "abc"; a null Mensagem stays null.
                obj.StackTrace = Regex.Replace(obj.StackTrace, @"(\r)|(\n)|(;)", string.Empty);
                obj.Mensagem = obj.Mensagem == null ? null : Regex.Replace(obj.Mensagem, @"(\r)|(\n)|(;)", string.Empty);
            }

            return retorno;
        }

        public override Excecao ObterPorChave(long chave)
        {
            // SingleOrDefault throws if more than one row matches; a missing key yields null,
            // which is returned as it is.
            var query = context.Excecoes.Include(t => t.HistoricoSessao.Logins).Where(m => m.Id == chave);
            var result = query.SingleOrDefault();
            // The null-conditional covers both a missing key and an exception that has no session.
            if (result?.HistoricoSessao != null)
            {
                result.HistoricoSessao.Movimentacoes.Clear();
                result.HistoricoSessao.Excecoes.Clear();
                result.HistoricoSessao.Logins.Select(l =>
                {
                    l.HistoricoSessao = null;
                    return l;
                }).ToList();
            }

            return result;
        }
    }
}
