/*
 * Exercises Ma9Logger's writes and reads, and some repository calls, on the fresh database
 * BancoTeste builds. Each test writes through the logger and then checks the stored rows through
 * the logger's get and list calls, a repository or LoggerContext directly. Most write calls are
 * made both with an object and with its JSON text. The paging test shows list calls return the
 * newest rows first, and type key 1 is the row the base class seeds.
 */
using elnotec.logger.Auxiliaries;
using elnotec.logger.data.access.Contexts;
using elnotec.logger.data.access.Repositories;
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace elnotec.logger.tests
{
    /// <summary>
    /// One test a job of Ma9Logger, on a fresh SQLite database.
    /// </summary>
    public class Ma9LoggerTests : BancoTeste
    {
        [Fact]
        public void HistoricoSessao_GravaSessoesComSeusLogins()
        {
            // Object form with no expiry date; the next call passes JSON text and an expiry.
            this.logger.HistoricoSessao(new { Nome = "Ana", Email = "ana@x" }, DateTime.Now, null, "tok1", "ext1");
            this.logger.HistoricoSessao("{\"Nome\":\"Bia\"}", DateTime.Now, DateTime.Now.AddHours(1), "tok2", "ext2");

            var pagingInfo = new PagingInfo();
            var sessoes = this.logger.ListarHistoricoSessao(ref pagingInfo, new List<SearchField>());
            // The session is picked by internal token, since the test does not rely on the list's
            // order.
            var sessao = this.logger.ObterHistoricoSessao(sessoes.Single(s => s.TokenInterno == "tok2").Id);

            Assert.Equal(2, sessoes.Count);
            Assert.Equal("ext2", sessao.TokenExterno);
            Assert.NotNull(sessao.DataExpiracao);
            // Reading the Logins set straight from the context shows every login row, whichever
            // session it belongs to.
            using (var contexto = new LoggerContext(this.banco))
            {
                var logins = contexto.Logins.OrderBy(l => l.Id).ToList();
                // Each property of a session's user becomes one login row, and the rows of both
                // sessions sit in one table in the order they were written.
                Assert.Equal(new[] { "Nome=Ana", "Email=ana@x", "Nome=Bia" }, logins.Select(l => l.Descricao + "=" + l.Valor));
                // The last login row points at the second session.
                Assert.Equal(sessao.Id, logins.Last().IdHistoricoSessao);
            }
        }

        [Fact]
        public void Movimentacao_GravaDetalhesNaSessaoDoToken()
        {
            this.logger.HistoricoSessao(new { Nome = "Ana" }, DateTime.Now, null, "tok", null);
            // The token "tok" links this change to the session written above.
            this.logger.Movimentacao(new { Id = 1, Nome = "X" }, "TB_CLIENTE", "Alterou cliente", "tok", 1);
            // With a list payload, each item's Id becomes a detail row of a single change.
            this.logger.Movimentacao(new List<object> { new { Id = 2 }, new { Id = 3 } }, "TB_CLIENTE", "Lote", "tok", 1);
            // JSON text with a null token gives a change linked to no session.
            this.logger.Movimentacao("{\"Id\":4}", "TB_CLIENTE", "Json", null, 1);

            // Two items per page over three changes.
            var pagingInfo = new PagingInfo { PaginaAtual = 1, ItensPorPagina = 2 };
            var pagina = this.logger.ListarDetalheMovimentacao(ref pagingInfo, new List<SearchField>());
            var movimentacao = this.logger.ObterDetalheMovimentacao(pagina.Last().Id);

            // Newest first: page 1 holds the last two changes written, the JSON one and then the
            // list one.
            Assert.Equal(new[] { "Json", "Lote" }, pagina.Select(m => m.Descricao));
            Assert.Equal(3, pagingInfo.TotalItens);
            // Three items at two per page round up to two pages.
            Assert.Equal(2, pagingInfo.TotalDePaginas);
            // The values are sorted because the test does not rely on the order of the details.
            Assert.Equal(new[] { "2", "3" }, movimentacao.DetalhesMovimentacao.Select(d => d.ValorColuna).OrderBy(v => v));
            Assert.Equal("TB_CLIENTE", movimentacao.DetalhesMovimentacao[0].Tabela);
            // Last() is the list change, written with token "tok", so its session's single login
            // is reachable through it.
            Assert.Equal("Ana", movimentacao.HistoricoSessao.Logins.Single().Valor);
        }

        [Fact]
        public void Movimentacao_SemTabelaLancaENaoGrava()
        {
            // A null table fails validation before anything is written: the outer message is
            // generic and the inner one names the field.
            var erro = Assert.Throws<ArgumentException>(() => this.logger.Movimentacao(new { Id = 1 }, null, "Sem tabela", null, 1));

            var pagingInfo = new PagingInfo();
            Assert.Equal("Erro na validação dos dados", erro.Message);
            Assert.Contains("Tabela", erro.InnerException.Message);
            // The failed call left no change in the database.
            Assert.Empty(this.logger.ListarDetalheMovimentacao(ref pagingInfo, new List<SearchField>()));
        }

        [Fact]
        public void Requisicao_GravaCabecalhoCorpoEArquivo()
        {
            var arquivo = new Dictionary<string, object> { { "nome", "nota" }, { "formato", "pdf" }, { "caminho", "/tmp/nota.pdf" } };
            // A null token and a body with a nested Endereco object; the file dictionary uses the
            // same keys as the example program.
            long id = this.logger.Requisicao(new { Authorization = "Bearer x" }, new { Nome = "Ana", Endereco = new { Rua = "R1" } }, "/clientes", "POST", null, arquivo);

            var requisicao = this.logger.ObterRequisicao(id);
            var pagingInfo = new PagingInfo();
            var lista = this.logger.ListarRequisicao(ref pagingInfo, new List<SearchField>());

            Assert.Equal("POST", requisicao.Metodo);
            // The file is stored as a parameter named "Arquivo" that holds one file row.
            Assert.Equal("nota", requisicao.Parametros.Single(p => p.Nome == "Arquivo").Arquivos.Single().Nome);
            var endereco = requisicao.Parametros.Single(p => p.Nome == "Endereco");
            var rua = requisicao.Parametros.Single(p => p.Nome == "Rua");
            // A nested object's property points at its parent parameter through IdPai.
            Assert.Equal(endereco.Id, rua.IdPai);
            Assert.Equal("R1", rua.Valor);
            // In the list call the request comes back with only one parameter, the header, and
            // that parameter's Requisicao reference is not loaded.
            Assert.Equal("Authorization", lista.Single().Parametros.Single().Nome);
            Assert.Null(lista.Single().Parametros.Single().Requisicao);
            // JSON header text, no body and no file: the file argument is optional.
            long idExclusao = this.logger.Requisicao("{}", null, "/clientes/1", "DELETE", null);
            Assert.Equal("DELETE", this.logger.ObterRequisicao(idExclusao).Metodo);
        }

        [Fact]
        public void Obter_ChaveSemLinhaDevolveNulo()
        {
            // A key with no row gives null rather than an exception.
            Assert.Null(this.logger.ObterDetalheMovimentacao(99));
            Assert.Null(this.logger.ObterRequisicao(99));
            Assert.Null(this.logger.ObterTentativaLogin(99));
            Assert.Null(this.logger.ObterExcecao(99));
        }

        [Fact]
        public void Resposta_LigaSeAoPedidoPelosParametros()
        {
            long id = this.logger.Requisicao(new { Accept = "json" }, null, "/clientes", "GET", null);
            this.logger.Resposta(id, new { ContentType = "json" }, new { Ok = true }, "200", false);
            // A response with no header and no body is stored as one parameter named "No-Content".
            this.logger.Resposta(id, (object)null, null, "204", false);

            // Response parameters are kept among the request's own parameters and marked with
            // ParametroResposta.
            var parametros = this.logger.ObterRequisicao(id).Parametros.Where(p => p.ParametroResposta).ToList();

            // For the 200 response the header parameter comes before the body parameter in key
            // order.
            Assert.Equal(new[] { "ContentType", "Ok" }, parametros.Where(p => p.Resposta.Status == "200").OrderBy(p => p.Id).Select(p => p.Nome));
            Assert.True(parametros.Single(p => p.Nome == "ContentType").Cabecalho);
            var semConteudo = this.logger.ObterRequisicao(id).Parametros.Where(p => p.Resposta?.Status == "204");
            Assert.Equal("No-Content", semConteudo.Single().Nome);
        }

        [Fact]
        public void TentativaLogin_SeparaCabecalhoDoCorpo()
        {
            this.logger.TentativaLogin(new { Origem = "web" }, new { Usuario = "ana" }, 1, true);
            this.logger.TentativaLogin("{\"Origem\":\"app\"}", "{\"Usuario\":\"bia\"}", 1, false);

            var pagingInfo = new PagingInfo();
            var tentativas = this.logger.ListarTentativaLogin(ref pagingInfo, new List<SearchField>());
            // First() is the second attempt, the newest one, which is why Sucesso is false.
            var tentativa = this.logger.ObterTentativaLogin(tentativas.First().Id);

            Assert.Equal(2, tentativas.Count);
            Assert.False(tentativa.Sucesso);
            // The type is loaded from the row the base class seeds with key 1.
            Assert.Equal("Senha", tentativa.TipoLogin.Descricao);
            // The Cabecalho flag separates the header value from the body value.
            Assert.Equal("app", tentativa.ParametrosTentativaLogin.Single(p => p.Cabecalho).Valor);
            Assert.Equal("bia", tentativa.ParametrosTentativaLogin.Single(p => !p.Cabecalho).Valor);
        }

        [Fact]
        public void Repositorio_AlteraEExclui()
        {
            this.logger.HistoricoSessao(new object(), DateTime.Now, null, "tok", "antigo");
            data.access.Entities.HistoricoSessao sessao;
            using (var repository = new HistoricoSessaoRepository(this.banco))
            {
                // ObterPorToken returns a nullable key, and Value throws InvalidOperationException
                // when no session has the token.
                sessao = repository.ObterPorChave(repository.ObterPorToken("tok").Value);
            }

            sessao.TokenExterno = "novo";
            // The session was read through a repository that is now disposed, and a new
            // repository's Alterar and Salvar still write the change.
            using (var repository = new HistoricoSessaoRepository(this.banco))
            {
                repository.Alterar(sessao);
                repository.Salvar();
            }

            Assert.Equal("novo", this.logger.ObterHistoricoSessao(sessao.Id).TokenExterno);
            using (var repository = new HistoricoSessaoRepository(this.banco))
            {
                // Deleting by key and calling Salvar leaves nothing for the logger's get call to
                // find.
                repository.Excluir(sessao.Id);
                repository.Salvar();
            }

            Assert.Null(this.logger.ObterHistoricoSessao(sessao.Id));
        }

        [Fact]
        public void Excecao_GuardaMensagensEPilha()
        {
            try
            {
                // A line break and a semicolon are put in the messages to show how the CSV listing
                // changes them.
                throw new InvalidOperationException("Falha\r\nao gravar", new TimeoutException("Tempo;esgotado"));
            }
            catch (Exception e)
            {
                this.logger.Excecao(e, null);
            }

            var pagingInfo = new PagingInfo();
            var excecao = this.logger.ObterExcecao(this.logger.ListarExcecao(ref pagingInfo, new List<SearchField>()).Single().Id);
            List<data.access.Entities.Excecao> csv;
            // The repository takes the PagingInfo type from data.access, not the Auxiliaries one.
            var pagingInfoCSV = new data.access.Entities.Auxiliaries.PagingInfo();
            using (var repository = new ExcecaoRepository(this.banco))
            {
                csv = repository.ListarTodosCSV(ref pagingInfoCSV);
            }

            // The stored message keeps the line break and the semicolons as they were.
            Assert.Equal("Falha\r\nao gravar; Tempo;esgotado; ", excecao.Mensagem);
            // The stack trace names this test, because the exception was thrown here.
            Assert.Contains(nameof(Excecao_GuardaMensagensEPilha), excecao.StackTrace);
            // The CSV listing strips CR, LF and semicolons: "Falha\r\nao gravar; Tempo;esgotado; "
            // becomes "Falhaao gravar Tempoesgotado ".
            Assert.Equal("Falhaao gravar Tempoesgotado ", csv.Single().Mensagem);
        }

        [Fact]
        public void RespostaJson_LigaArquivoESemConteudoAResposta()
        {
            long id = this.logger.Requisicao("{\"Accept\":\"json\"}", null, "/clientes", "GET", null);
            // An untyped null header and body with status 204 give the "No-Content" parameter, as
            // with the object form.
            this.logger.Resposta(id, null, null, "204", false);
            // The file goes in as JSON text through the optional last argument, with capitalized
            // keys.
            this.logger.Resposta(id, null, null, "200", false, "{\"Nome\":\"nota\",\"Formato\":\"pdf\",\"Caminho\":\"/tmp/nota.pdf\"}");

            var parametros = this.logger.ObterRequisicao(id).Parametros;

            Assert.Equal("204", parametros.Single(p => p.Nome == "No-Content").Resposta.Status);
            var arquivo = parametros.Single(p => p.Nome == "Arquivo");
            Assert.Equal("200", arquivo.Resposta.Status);
            Assert.Equal("nota", arquivo.Arquivos.Single().Nome);
        }

        [Fact]
        public void MontarParametros_RefazAArvoreDeObterPorChave()
        {
            // With a null header, Endereco is the only top-level parameter of this request.
            long id = this.logger.Requisicao(null, new { Endereco = new { Rua = "R1", Numero = 5 } }, "/clientes", "POST", null);

            using (var repository = new RequisicaoRepository(this.banco))
            {
                // ObterPorChave gives the parameters as one flat list, linked to each other
                // through IdPai.
                var parametros = repository.ObterPorChave(id).Parametros.ToList();
                // MontarParametros starts from the root (IdPai null) and rebuilds its children
                // from the flat list.
                var endereco = repository.MontarParametros(parametros.Single(p => p.IdPai == null), parametros);

                // The children come back in the order the properties were written.
                Assert.Equal(new[] { "Rua", "Numero" }, endereco.Filhos.Select(p => p.Nome));
            }
        }
    }
}
