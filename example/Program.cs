/*
 * Drives the logger end to end against the SQLite file named by the first argument. It writes a
 * session, a change, a request with its response and file, a login attempt and an exception,
 * passing one token to the calls that take one. It then reads each kind back, first through a
 * paged list call and then through the get-by-key call. One PagingInfo is passed by ref to every
 * list call, so each printed total comes from the list call just before it.
 */
using elnotec.logger;
using elnotec.logger.Auxiliaries;
using System;
using System.Collections.Generic;
using System.Linq;

namespace elnotec.logger.example
{
    /// <summary>
    /// Plays the calling application: records one of each audit entry in the database given as
    /// the first argument, then prints what the list and get calls return.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            // Only the data source goes into the connection string, and a missing first argument
            // throws IndexOutOfRangeException here.
            var logger = new Ma9Logger("Data Source=" + args[0]);
            // Passing the same token to the session, change, request and exception calls lets
            // those rows be matched to one session.
            string token = Guid.NewGuid().ToString();

            logger.HistoricoSessao(new { Nome = "Ana", Email = "ana@exemplo.com" }, DateTime.Now, DateTime.Now.AddHours(1), token, "externo");
            // The last argument is a change type key; the tests seed key 1 in TB_MOVIMENTACAO_TIPO
            // before using it.
            logger.Movimentacao(new { Id = 7, Nome = "Cliente A" }, "TB_CLIENTE", "Alterou cliente", token, 1);

            var arquivo = new Dictionary<string, object> { { "nome", "contrato" }, { "formato", "pdf" }, { "caminho", "/arquivos/contrato.pdf" } };
            // The returned key of the new request is kept so the response can be attached to it
            // and the request fetched later.
            long idRequisicao = logger.Requisicao(new { Authorization = "Bearer abc" }, new { Cliente = new { Id = 7, Nome = "Cliente A" } }, "/clientes/7", "PUT", token, arquivo);
            logger.Resposta(idRequisicao, new { ContentType = "application/json" }, new { Ok = true }, "200", false);

            logger.TentativaLogin(new { Origem = "web" }, new { Usuario = "ana" }, 1, true);

            try
            {
                // The exception has an inner one, and the tests show both messages end up in the
                // stored message, outer first.
                throw new InvalidOperationException("Falha ao gravar", new TimeoutException("Tempo esgotado"));
            }
            catch (Exception e)
            {
                logger.Excecao(e, token);
            }

            var pagingInfo = new PagingInfo { PaginaAtual = 1, ItensPorPagina = 10 };
            var filtros = new List<SearchField>();

            // Last and First throw InvalidOperationException when the page they read is empty.
            var sessao = logger.ListarHistoricoSessao(ref pagingInfo, filtros).Last();
            Console.WriteLine($"Sessões: {pagingInfo.TotalItens}; sessão {sessao.Id}: {logger.ObterHistoricoSessao(sessao.Id).TokenExterno}");

            var movimentacao = logger.ListarDetalheMovimentacao(ref pagingInfo, filtros).First();
            Console.WriteLine($"Movimentações: {pagingInfo.TotalItens}; movimentação {movimentacao.Id}: {movimentacao.Descricao}, {logger.ObterDetalheMovimentacao(movimentacao.Id).DetalhesMovimentacao.Count} colunas");

            // The returned list is not used; this call only refreshes the totals in pagingInfo,
            // and the request is then fetched by its known key.
            logger.ListarRequisicao(ref pagingInfo, filtros);
            var requisicao = logger.ObterRequisicao(idRequisicao);
            Console.WriteLine($"Requisições: {pagingInfo.TotalItens}; requisição {requisicao.Id}: {requisicao.Metodo} {requisicao.Url}, {requisicao.Parametros.Count} parâmetros");
            // Sorting by key prints the parameters in a fixed order whatever order the collection
            // holds them in.
            foreach (var parametro in requisicao.Parametros.OrderBy(p => p.Id))
            {
                // Request parameters have no Resposta, so the null-conditional prints an empty
                // status for them instead of throwing.
                Console.WriteLine($"  {parametro.Nome} = {parametro.Valor} (cabeçalho: {parametro.Cabecalho}, resposta: {parametro.Resposta?.Status}, arquivos: {parametro.Arquivos.Count})");
            }

            var tentativa = logger.ListarTentativaLogin(ref pagingInfo, filtros).First();
            Console.WriteLine($"Tentativas de login: {pagingInfo.TotalItens}; tentativa {tentativa.Id}: sucesso {logger.ObterTentativaLogin(tentativa.Id).Sucesso}");

            var excecao = logger.ListarExcecao(ref pagingInfo, filtros).First();
            // Nome holds the exception's type name, as ConvertDataTests shows.
            Console.WriteLine($"Exceções: {pagingInfo.TotalItens}; exceção {excecao.Id}: {logger.ObterExcecao(excecao.Id).Nome}: {excecao.Mensagem}");
        }
    }
}
