/*
 * Checks ConvertData on its own, without a database. Nested objects and lists add only their leaf
 * values, in source order, and JSON text and a dictionary holding the same data must give the same
 * entries. The tests also cover lists of plain values, the exception converter, and an object
 * graph that refers back to its own parent.
 */
using elnotec.logger.Concrets;
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace elnotec.logger.tests
{
    /// <summary>
    /// The converters that flatten payloads and exceptions before they are stored.
    /// </summary>
    public class ConvertDataTests
    {
        /// <summary>
        /// The converter keeps no state the tests depend on; xUnit builds a new one with each test
        /// instance.
        /// </summary>
        private readonly ConvertData convertData = new ConvertData();

        /// <summary>
        /// Pessoa and Endereco refer to each other so that a cycle can be built.
        /// </summary>
        private class Pessoa
        {
            public string Nome { get; set; }
            public Endereco Endereco { get; set; }
        }

        private class Endereco
        {
            public string Rua { get; set; }
            public Pessoa Morador { get; set; }
        }

        [Fact]
        public void Achatamento_GuardaTodosOsValores()
        {
            // The JSON and the dictionary below describe the same data, so every converter must
            // give the same list from either.
            string json = "{\"Nome\":\"Ana\",\"Endereco\":{\"Rua\":\"R1\"},\"Itens\":[{\"Q\":1},{\"Q\":2}]}";
            var dicionario = new Dictionary<string, object>
            {
                { "Nome", "Ana" },
                { "Endereco", new Dictionary<string, object> { { "Rua", "R1" } } },
                { "Itens", new List<Dictionary<string, object>> { new Dictionary<string, object> { { "Q", 1 } }, new Dictionary<string, object> { { "Q", 2 } } } }
            };
            // Nested names lose their parent's prefix (Rua, not Endereco.Rua), and each item of
            // Itens adds its own Q entry.
            var esperado = new[] { "Nome=Ana", "Rua=R1", "Q=1", "Q=2" };

            Assert.Equal(esperado, this.convertData.ConvertJsonToLogin(json).Select(l => l.Descricao + "=" + l.Valor));
            Assert.Equal(esperado, this.convertData.ConvertDictionaryToLogin(dicionario).Select(l => l.Descricao + "=" + l.Valor));
            Assert.Equal(esperado, this.convertData.ConvertJsonToParametroTentativaLogin(json, true).Select(p => p.Descricao + "=" + p.Valor));
            Assert.Equal(esperado, this.convertData.ConvertDictionaryToParametroTentativaLogin(dicionario, true).Select(p => p.Descricao + "=" + p.Valor));
            // Top-level columns take the given table name T; a nested column takes the name of the
            // property that holds it (Endereco, Itens) as its table.
            Assert.Equal(new[] { "T.Nome", "Endereco.Rua", "Itens.Q", "Itens.Q" }, this.convertData.ConvertJsonToDetalheMovimentacao(json, "T").Select(d => d.Tabela + "." + d.NomeColuna));
        }

        [Fact]
        public void ListaDeValores_GuardaCadaValor()
        {
            string json = "{\"Nome\":\"Ana\",\"Perfis\":[\"adm\",\"web\"],\"Codigos\":[7]}";
            var dicionario = this.convertData.ConvertObjectToDictionary(new { Nome = "Ana", Perfis = new List<string> { "adm", "web" }, Codigos = new[] { 7 } });
            // A list of plain values adds one entry per element, each under the list's own name.
            var esperado = new[] { "Nome=Ana", "Perfis=adm", "Perfis=web", "Codigos=7" };

            Assert.Equal(esperado, this.convertData.ConvertJsonToLogin(json).Select(l => l.Descricao + "=" + l.Valor));
            Assert.Equal(esperado, this.convertData.ConvertDictionaryToLogin(dicionario).Select(l => l.Descricao + "=" + l.Valor));
            Assert.Equal(esperado, this.convertData.ConvertJsonToParametroTentativaLogin(json, false).Select(p => p.Descricao + "=" + p.Valor));
            // For a list of plain values the property name is used as both table and column.
            Assert.Equal(new[] { "T.Nome", "Perfis.Perfis", "Perfis.Perfis", "Codigos.Codigos" }, this.convertData.ConvertJsonToDetalheMovimentacao(json, "T").Select(d => d.Tabela + "." + d.NomeColuna));
            // ConvertJsonToParametro keeps the tree: the Perfis parameter holds one child per
            // value.
            Assert.Equal(new[] { "adm", "web" }, this.convertData.ConvertJsonToParametro(json, false, false).Single(p => p.Nome == "Perfis").Filhos.Select(p => p.Valor));
        }

        [Fact]
        public void Excecao_TemONomeDoTipo()
        {
            var excecao = this.convertData.ConvertExceptionToData(new InvalidOperationException("Falha", new TimeoutException("Tempo")));

            // Nome is the short type name, without the namespace.
            Assert.Equal("InvalidOperationException", excecao.Nome);
            // Each message in the inner-exception chain is followed by "; ", outer first: "Falha;
            // " then "Tempo; ".
            Assert.Equal("Falha; Tempo; ", excecao.Mensagem);
        }

        [Fact]
        public void ReferenciaAoPai_NaoEConvertidaDeNovo()
        {
            var pessoa = new Pessoa { Nome = "Ana", Endereco = new Endereco { Rua = "R1" } };
            // Endereco.Morador points back at pessoa, which closes the cycle.
            pessoa.Endereco.Morador = pessoa;

            var dicionario = this.convertData.ConvertObjectToDictionary(pessoa);

            var endereco = (Dictionary<string, object>)dicionario["Endereco"];
            // Only Rua is left under Endereco: the back reference to the object being converted is
            // dropped, so the conversion ends.
            Assert.Equal(new[] { "Rua" }, endereco.Keys);
        }
    }
}
