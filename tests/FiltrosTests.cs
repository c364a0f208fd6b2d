/*
 * Sends lists of SearchField to the list calls and checks which rows come back. The tests cover
 * each kind of condition ExpressionHelper builds: contains for text, equality for other types, and
 * _min/_max bounds. They also cover an empty value, a name that filters by the linked session's
 * login while another filter applies, and a repository lookup by filter. Each test writes its own
 * rows into the fresh database BancoTeste provides.
 */
using elnotec.logger.Auxiliaries;
using elnotec.logger.data.access.Repositories;
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace elnotec.logger.tests
{
    /// <summary>
    /// The searchField filters of the list calls, built by ExpressionHelper.
    /// </summary>
    public class FiltrosTests : BancoTeste
    {
        /// <summary>
        /// Arguments come in name, value pairs; an odd count throws IndexOutOfRangeException on the
        /// last i + 1.
        /// </summary>
        private static List<SearchField> Filtro(params string[] nomesValores)
        {
            var filtros = new List<SearchField>();
            for (int i = 0; i < nomesValores.Length; i += 2)
            {
                filtros.Add(new SearchField { name = nomesValores[i], value = nomesValores[i + 1] });
            }

            return filtros;
        }

        /// <summary>
        /// Two exceptions with different messages let a contains filter pick out just one of them.
        /// </summary>
        private void GravarExcecoes()
        {
            foreach (var mensagem in new[] { "Disco cheio", "Rede caiu" })
            {
                try
                {
                    // Throwing before logging gives each exception a stack trace.
                    throw new Exception(mensagem);
                }
                catch (Exception e)
                {
                    // A null token links the exception to no session.
                    this.logger.Excecao(e, null);
                }
            }
        }

        [Fact]
        public void Texto_FiltraPorConteudo()
        {
            this.GravarExcecoes();
            var pagingInfo = new PagingInfo();

            var excecoes = this.logger.ListarExcecao(ref pagingInfo, Filtro("Mensagem", "cheio"));

            // The stored message ends in "; " because the converter adds that after each message
            // in the chain.
            Assert.Equal("Disco cheio; ", excecoes.Single().Mensagem);
        }

        [Fact]
        public void ValorVazio_NaoFiltra()
        {
            this.GravarExcecoes();
            var pagingInfo = new PagingInfo();

            // An empty value adds no condition, so both rows are returned.
            Assert.Equal(2, this.logger.ListarExcecao(ref pagingInfo, Filtro("Mensagem", "")).Count);
        }

        [Fact]
        public void NaoTexto_FiltraPorIgualdade()
        {
            this.logger.TentativaLogin(new { Origem = "web" }, null, 1, true);
            this.logger.TentativaLogin(new { Origem = "app" }, null, 1, false);
            var pagingInfo = new PagingInfo();

            // Sucesso is not text, so "false" is converted to bool and compared for equality,
            // leaving only the second attempt.
            var tentativas = this.logger.ListarTentativaLogin(ref pagingInfo, Filtro("Sucesso", "false"));

            Assert.Equal("app", tentativas.Single().ParametrosTentativaLogin.Single().Valor);
        }

        [Fact]
        public void Datas_FiltramPorIntervalo()
        {
            this.logger.TentativaLogin(new { Origem = "web" }, null, 1, true);
            // Builds today's midnight in the text form the filter values are given in.
            string hoje = DateTime.Today.ToString("yyyy-MM-dd") + "T00:00:00.000Z";
            var pagingInfo = new PagingInfo();

            // Today's midnight is both bounds, yet the test expects the attempt written just now
            // to be listed.
            var deHoje = this.logger.ListarTentativaLogin(ref pagingInfo, Filtro("Data_min", hoje, "Data_max", hoje));
            var antigas = this.logger.ListarTentativaLogin(ref pagingInfo, Filtro("Data_min", "2020-01-01T00:00:00.000Z", "Data_max", "2020-01-02T00:00:00.000Z"));
            // An upper bound in the past on its own also excludes the new row.
            var ateAntigas = this.logger.ListarTentativaLogin(ref pagingInfo, Filtro("Data_max", "2020-01-02T00:00:00.000Z"));

            Assert.Single(deHoje);
            Assert.Empty(antigas);
            Assert.Empty(ateAntigas);
        }

        [Fact]
        public void Nome_FiltraPeloLoginDaSessaoAoLadoDeOutroFiltro()
        {
            this.logger.HistoricoSessao(new { Nome = "Ana" }, DateTime.Now, null, "tokAna", null);
            this.logger.HistoricoSessao(new { Nome = "Bia" }, DateTime.Now, null, "tokBia", null);
            this.logger.Movimentacao(new { Id = 1 }, "TB_CLIENTE", "Inclusão", "tokAna", 1);
            this.logger.Movimentacao(new { Id = 2 }, "TB_CLIENTE", "Exclusão", "tokAna", 1);
            this.logger.Movimentacao(new { Id = 3 }, "TB_CLIENTE", "Inclusão", "tokBia", 1);
            var pagingInfo = new PagingInfo();

            // Nome matches the login of the session linked by token, and it is joined with the
            // Descricao condition by AND. Only the first change meets both: the second has another
            // description and the third belongs to the other session.
            var movimentacoes = this.logger.ListarDetalheMovimentacao(ref pagingInfo, Filtro("Nome", "An", "Descricao", "Inclusão"));

            // The detail value "1" is the Id from the first change's payload.
            Assert.Equal("1", movimentacoes.Single().DetalhesMovimentacao.Single().ValorColuna);
        }

        [Fact]
        public void ObterPorFiltro_DevolveALinhaDoFiltro()
        {
            // A bare object has no properties, so these sessions have no login rows.
            this.logger.HistoricoSessao(new object(), DateTime.Now, null, "tok1", "ext1");
            this.logger.HistoricoSessao(new object(), DateTime.Now, null, "tok2", "ext2");

            using (var repository = new HistoricoSessaoRepository(this.banco))
            {
                // The repository takes the SearchField type from data.access, not the Auxiliaries
                // one the logger's list calls take.
                var filtro = new List<data.access.Entities.Auxiliaries.SearchField>
                {
                    new data.access.Entities.Auxiliaries.SearchField { name = "TokenInterno", value = "tok2" }
                };

                // ObterPorFiltro returns the single session whose internal token matches, and with
                // it the matching external token.
                Assert.Equal("ext2", repository.ObterPorFiltro(filtro).TokenExterno);
            }
        }
    }
}
