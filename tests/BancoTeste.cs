/*
 * Builds a test database before any logger touches it. The constructor runs the schema script,
 * seeds one row in each type table and only then creates the logger on the same connection string.
 * Executar opens its own connection for each statement.
 */
using System;
using System.Data.SQLite;
using System.IO;

namespace elnotec.logger.tests
{
    /// <summary>
    /// Gives each test a fresh SQLite file made from Scripts/schema.sql, with the lookup rows the
    /// tests use, and a Ma9Logger on it.
    /// </summary>
    public abstract class BancoTeste
    {
        protected readonly string banco;
        protected readonly Ma9Logger logger;

        protected BancoTeste()
        {
            string arquivo = Path.Combine(Path.GetTempPath(), "logger-" + Guid.NewGuid().ToString("N") + ".db");
            // Foreign Keys=True makes SQLite enforce foreign keys on every connection opened with
            // this string, including the logger's.
            this.banco = "Data Source=" + arquivo + ";Foreign Keys=True";
            // schema.sql is read from the test output directory.
            this.Executar(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "schema.sql")));
            // These rows with key 1 are the type keys the tests pass to Movimentacao and
            // TentativaLogin.
            this.Executar("INSERT INTO TB_MOVIMENTACAO_TIPO VALUES (@id, @descricao)", 1, "Alteração");
            this.Executar("INSERT INTO TB_LOGIN_TIPO VALUES (@id, @descricao)", 1, "Senha");
            this.logger = new Ma9Logger(this.banco);
        }

        /// <summary>
        /// Both parameters are added even when the SQL does not use them, so one helper runs the
        /// schema script and the seed inserts alike.
        /// </summary>
        private void Executar(string sql, byte id = 0, string descricao = null)
        {
            using (var conexao = new SQLiteConnection(this.banco))
            using (var comando = new SQLiteCommand(sql, conexao))
            {
                conexao.Open();
                comando.Parameters.AddWithValue("@id", id);
                comando.Parameters.AddWithValue("@descricao", descricao);
                comando.ExecuteNonQuery();
            }
        }
    }
}
