/*
 * Reads movement records with their session logins, details and movement type, filters and
 * optionally pages them, then clears the links that lead back to each movement. ListarTodos
 * handles a filter named "Nome" itself by matching the session's login entries and passes the
 * remaining filters to the base class's Filtros expression. ObterPorChave loads one record with
 * the same includes and the same clearing.
 */
using elnotec.logger.data.access.Entities;
using elnotec.logger.data.access.Entities.Auxiliaries;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;

namespace elnotec.logger.data.access.Repositories
{
    public class MovimentacaoRepository : RepositoryBase<Movimentacao>
    {
        public MovimentacaoRepository(string stringConexao) : base(stringConexao)
        {
        }

        public override List<Movimentacao> ListarTodos(ref PagingInfo pagingInfo, List<SearchField> parametrosFiltro = null)
        {
            var paginaAtual = pagingInfo.PaginaAtual;
            var nrItensPorPagina = pagingInfo.ItensPorPagina;
            var lista = context.Movimentacoes.Include(t => t.HistoricoSessao.Logins).Include(t => t.DetalhesMovimentacao).Include(t => t.TipoMovimentacao).OrderByDescending(t => t.Id).Select(m => m);

            // A "Nome" filter keeps movements whose session has a login entry with Descricao
            // "Nome" and a Valor containing the value, so "Sil" matches "Silva". Only the first
            // such filter is used, and it is removed from the caller's list so Filtros never
            // receives it.
            if (parametrosFiltro != null && parametrosFiltro.Any(p => p.name == "Nome"))
            {
                var parametro = parametrosFiltro.Where(p => p.name == "Nome").FirstOrDefault();
                lista = lista.Where(x => x.HistoricoSessao.Logins.Any(l => l.Descricao == "Nome" && l.Valor.Contains(parametro.value))).Select(pj => pj);
                parametrosFiltro.Remove(parametro);
            }

            if (parametrosFiltro != null && parametrosFiltro.Count > 0)
            {
                lista = lista.Where(Filtros(parametrosFiltro)).Select(f => f);
            }

            List<Movimentacao> retorno;
            if (paginaAtual == 0 && nrItensPorPagina == 0)
            {
                retorno = lista.ToList();
            }
            else
            {
                // Pages start at 1: page 2 with 10 items per page skips 10 rows.
                var skipParam = (paginaAtual - 1) * nrItensPorPagina;
                pagingInfo.TotalItens = lista.Count();
                retorno = lista.Skip(() => skipParam).Take(() => nrItensPorPagina).ToList();
            }

            retorno.Select(m =>
            {
                if (m.HistoricoSessao != null)
                {
                    m.HistoricoSessao.Movimentacoes.Clear();
                    m.HistoricoSessao.Logins.Select(l =>
                    {
                        l.HistoricoSessao = null;
                        return l;
                    }).ToList();
                }
                // Unlike the session, TipoMovimentacao gets no null check, so every loaded
                // movement must have a type here.
                m.TipoMovimentacao.Movimentacoes.Clear();
                // Details keep their own data but drop their reference back to the movement.
                m.DetalhesMovimentacao.Select(d =>
                {
                    d.Movimentacao = null;
                    return d;
                }).ToList();

                return m;
            }).ToList();



            return retorno;
        }

        public override Movimentacao ObterPorChave(long chave)
        {
            var query = context.Movimentacoes.Include(t => t.HistoricoSessao.Logins).Include(t => t.DetalhesMovimentacao).Include(t => t.TipoMovimentacao).Where(m => m.Id == chave);
            // SingleOrDefault throws if more than one row has this Id.
            var result = query.SingleOrDefault();
            // A missing key leaves result null, which is returned as it is.
            if (result == null)
            {
                return null;
            }

            if (result.HistoricoSessao != null)
            {
                result.HistoricoSessao.Movimentacoes.Clear();
                result.HistoricoSessao.Logins.Select(l =>
                {
                    l.HistoricoSessao = null;
                    return l;
                }).ToList();
            }
            result.TipoMovimentacao.Movimentacoes.Clear();
            result.DetalhesMovimentacao.Select(d =>
            {
                d.Movimentacao = null;
                return d;
            }).ToList();

            return result;
        }
    }
}
