/*
 * Writes and reads audit records: Movimentacao records with DetalheMovimentacao rows,
 * HistoricoSessao records with logins, Requisicao and Resposta records with Parametro rows and
 * files, TentativaLogin records and Excecao records. Most write methods take an object, a list of
 * objects or a JSON string and turn it into data-access entities through the shared ConvertData
 * instance. They then validate the entities and throw before anything is stored if validation
 * fails. Where a token is given, they resolve a session id through HistoricoSessaoRepository, then
 * insert through a repository that is opened and disposed within the call. Each Listar method
 * converts paging and search filters to the data-access types and copies the paging state back to
 * the caller. Requisicao returns the new request id, which Resposta takes as idRequisicao to link
 * a response to its request.
 */
using elnotec.logger.Auxiliaries;
using elnotec.logger.Concrets;
using Newtonsoft.Json.Linq;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;

namespace elnotec.logger
{
    /// <summary>
    /// Holds no state between calls apart from the two readonly fields. Every method opens its own
    /// repository inside a using block and disposes it before returning, so no repository outlives
    /// a call.
    /// </summary>
    public class Ma9Logger
    {
        /// <summary>
        /// Created once in the constructor and used by every method to move data between the
        /// caller's shapes (objects, dictionaries, JSON, PagingInfo, SearchField) and the
        /// data-access entities.
        /// </summary>
        private readonly ConvertData convertData;
        /// <summary>
        /// Stored without any check and passed unchanged to every repository constructor in this
        /// class.
        /// </summary>
        private readonly string stringConexao;

        public Ma9Logger(string stringConexao)
        {
            this.stringConexao = stringConexao;
            convertData = new ConvertData();
        }

        /// <summary>
        /// Paging is a round trip. pagingInfo is converted to the data-access type and passed by
        /// ref to ListarTodos. Whatever the repository leaves in that copy is converted back and
        /// assigned to the caller's ref variable, so the caller should read paging results from
        /// that variable after the call.
        /// </summary>
        public List<data.access.Entities.Movimentacao> ListarDetalheMovimentacao(ref PagingInfo pagingInfo, List<SearchField> searchField)
        {
            List<data.access.Entities.Movimentacao> movimentacao;

            var pagingInfoDataAccess = convertData.ConvertPagingInfoToDataAccess(pagingInfo);
            var searchFieldDataAccess = convertData.ConvertSeachFieldToDataAcess(searchField);

            using (var repository = new data.access.Repositories.MovimentacaoRepository(stringConexao))
            {
                movimentacao = repository.ListarTodos(ref pagingInfoDataAccess, searchFieldDataAccess);
            }

            // Runs after the using block, so the repository is already disposed; only the
            // converted paging data is carried out of the call.
            pagingInfo = convertData.ConvertPagingInfoToLogger(pagingInfoDataAccess);

            return movimentacao;
        }

        /// <summary>
        /// Looks up one record by key in a short-lived repository and returns whatever
        /// ObterPorChave gives back, without further checks.
        /// </summary>
        public data.access.Entities.Movimentacao ObterDetalheMovimentacao(long id)
        {
            data.access.Entities.Movimentacao movimentacao;

            using (var repository = new data.access.Repositories.MovimentacaoRepository(stringConexao))
            {
                movimentacao = repository.ObterPorChave(id);
            }

            return movimentacao;
        }

        /// <summary>
        /// objeto is converted to a dictionary, then turned into DetalheMovimentacao rows tagged
        /// with tabela, and each row is validated. Only if no row fails is the session looked up
        /// and the record inserted and saved. Data is the local clock time when the entity is
        /// built.
        /// </summary>
        public void Movimentacao(object objeto, string tabela, string descricao, string token, byte idTipoMovimentacao)
        {
            var convertido = convertData.ConvertObjectToDictionary(objeto);

            var movimentacao = new data.access.Entities.Movimentacao
            {
                Descricao = descricao,
                IdTipoMovimentacao = idTipoMovimentacao,
                Data = DateTime.Now
            };

            var detalhesMovimentacao = convertData.ConvertDictionaryToDetalheMovimentacao(convertido, tabela);

            // Errors from all detail rows are gathered before any is reported, so one call reports
            // every invalid row, not just the first.
            List<ValidationResult> erros = new List<ValidationResult>();

            foreach (var detalheMovimentacao in detalhesMovimentacao)
            {
                var validate = Validation.ValidationErrors(detalheMovimentacao);
                foreach (var item in validate)
                {
                    erros.Add(item);
                }
            }

            if (erros.Any())
            {
                // Builds a chain of exceptions that ends in an empty Exception. Each error wraps
                // the chain so far, so the last error is outermost: errors A then B give an
                // ArgumentException wrapping B, which wraps A, which wraps the empty Exception.
                // Walk InnerException to read them all, in reverse order.
                Exception inner = new Exception();
                foreach (var erro in erros)
                {
                    inner = new Exception(erro.ErrorMessage, inner);
                }

                // Thrown before any repository is opened, so a validation failure writes nothing
                // and makes no token lookup.
                throw new ArgumentException("Erro na validação dos dados", inner);
            }

            movimentacao.DetalhesMovimentacao = detalhesMovimentacao;

            // A null token leaves IdHistoricoSessao unset. A non-null token is resolved with
            // ObterPorToken in its own repository before the insert, so the session lookup and the
            // insert use separate repositories.
            if (token != null)
            {
                using (var repository = new data.access.Repositories.HistoricoSessaoRepository(stringConexao))
                {
                    movimentacao.IdHistoricoSessao = repository.ObterPorToken(token);
                }
            }

            // Inserir and then Salvar on the same repository instance, both inside the using, so
            // the save runs before the repository is disposed.
            using (var repository = new data.access.Repositories.MovimentacaoRepository(stringConexao))
            {
                repository.Inserir(movimentacao);
                repository.Salvar();
            }
        }

        /// <summary>
        /// Same steps as the single-object overload, except that each element of the converted
        /// result yields its own detail rows and all of them are stored under one Movimentacao.
        /// Example: two elements that each convert to three rows give one record with six detail
        /// rows.
        /// </summary>
        public void Movimentacao(List<object> objeto, string tabela, string descricao, string token, byte idTipoMovimentacao)
        {
            var convertido = convertData.ConvertObjectToDictionary(objeto);

            var movimentacao = new data.access.Entities.Movimentacao
            {
                Descricao = descricao,
                IdTipoMovimentacao = idTipoMovimentacao,
                Data = DateTime.Now
            };

            var detalhesMovimentacao = new List<data.access.Entities.DetalheMovimentacao>();
            // Rows from every element are appended in order, all with the same tabela. An empty
            // converted result leaves detalhesMovimentacao empty, the validation loop then finds
            // no errors, and the record is still inserted, with no detail rows.
            foreach (var dictionary in convertido)
            {
                detalhesMovimentacao.AddRange(convertData.ConvertDictionaryToDetalheMovimentacao(dictionary, tabela));
            }

            List<ValidationResult> erros = new List<ValidationResult>();

            foreach (var detalheMovimentacao in detalhesMovimentacao)
            {
                var validate = Validation.ValidationErrors(detalheMovimentacao);
                foreach (var item in validate)
                {
                    erros.Add(item);
                }
            }

            if (erros.Any())
            {
                Exception inner = new Exception();
                foreach (var erro in erros)
                {
                    inner = new Exception(erro.ErrorMessage, inner);
                }

                throw new ArgumentException("Erro na validação dos dados", inner);
            }

            movimentacao.DetalhesMovimentacao = detalhesMovimentacao;

            if (token != null)
            {
                using (var repository = new data.access.Repositories.HistoricoSessaoRepository(stringConexao))
                {
                    movimentacao.IdHistoricoSessao = repository.ObterPorToken(token);
                }
            }

            using (var repository = new data.access.Repositories.MovimentacaoRepository(stringConexao))
            {
                repository.Inserir(movimentacao);
                repository.Salvar();
            }
        }

        /// <summary>
        /// The JSON string goes straight to ConvertJsonToDetalheMovimentacao with tabela, skipping
        /// the dictionary step; validation, token lookup and insert match the object overloads.
        /// </summary>
        public void Movimentacao(string json, string tabela, string descricao, string token, byte idTipoMovimentacao)
        {
            var movimentacao = new data.access.Entities.Movimentacao
            {
                Descricao = descricao,
                IdTipoMovimentacao = idTipoMovimentacao,
                Data = DateTime.Now
            };

            var detalhesMovimentacao = convertData.ConvertJsonToDetalheMovimentacao(json, tabela);

            List<ValidationResult> erros = new List<ValidationResult>();

            foreach (var detalheMovimentacao in detalhesMovimentacao)
            {
                var validate = Validation.ValidationErrors(detalheMovimentacao);
                foreach (var item in validate)
                {
                    erros.Add(item);
                }
            }

            if (erros.Any())
            {
                Exception inner = new Exception();
                foreach (var erro in erros)
                {
                    inner = new Exception(erro.ErrorMessage, inner);
                }

                throw new ArgumentException("Erro na validação dos dados", inner);
            }

            movimentacao.DetalhesMovimentacao = detalhesMovimentacao;

            if (token != null)
            {
                using (var repository = new data.access.Repositories.HistoricoSessaoRepository(stringConexao))
                {
                    movimentacao.IdHistoricoSessao = repository.ObterPorToken(token);
                }
            }

            using (var repository = new data.access.Repositories.MovimentacaoRepository(stringConexao))
            {
                repository.Inserir(movimentacao);
                repository.Salvar();
            }
        }

        /// <summary>
        /// Same paging round trip as ListarDetalheMovimentacao, against HistoricoSessaoRepository.
        /// </summary>
        public List<data.access.Entities.HistoricoSessao> ListarHistoricoSessao(ref PagingInfo pagingInfo, List<SearchField> searchField)
        {
            List<data.access.Entities.HistoricoSessao> historicoSessao;

            var pagingInfoDataAccess = convertData.ConvertPagingInfoToDataAccess(pagingInfo);
            var searchFieldDataAccess = convertData.ConvertSeachFieldToDataAcess(searchField);

            using (var repository = new data.access.Repositories.HistoricoSessaoRepository(stringConexao))
            {
                historicoSessao = repository.ListarTodos(ref pagingInfoDataAccess, searchFieldDataAccess);
            }

            pagingInfo = convertData.ConvertPagingInfoToLogger(pagingInfoDataAccess);

            return historicoSessao;
        }

        public data.access.Entities.HistoricoSessao ObterHistoricoSessao(long id)
        {
            data.access.Entities.HistoricoSessao historicoSessao;

            using (var repository = new data.access.Repositories.HistoricoSessaoRepository(stringConexao))
            {
                historicoSessao = repository.ObterPorChave(id);
            }

            return historicoSessao;
        }

        /// <summary>
        /// Stores a session with its tokens as given. Unlike the Movimentacao methods, validation
        /// runs once on the whole login collection from ConvertDictionaryToLogin rather than item
        /// by item. No token lookup is made here.
        /// </summary>
        public void HistoricoSessao(object objeto, DateTime dataSessao, DateTime? dataExpiracao, string tokenInterno, string tokenExterno)
        {
            var convertido = convertData.ConvertObjectToDictionary(objeto);

            var historicoSessao = new data.access.Entities.HistoricoSessao
            {
                DataSessao = dataSessao,
                DataExpiracao = dataExpiracao,
                TokenInterno = tokenInterno,
                TokenExterno = tokenExterno
            };

            var logins = convertData.ConvertDictionaryToLogin(convertido);

            var erros = Validation.ValidationErrors(logins);

            if (erros.Any())
            {
                Exception inner = new Exception();
                foreach (var erro in erros)
                {
                    inner = new Exception(erro.ErrorMessage, inner);
                }

                throw new ArgumentException("Erro na validação dos dados", inner);
            }

            // Logins are attached only after validation passes; the session and its logins go
            // through a single Inserir and Salvar.
            historicoSessao.Logins = logins;

            using (var repository = new data.access.Repositories.HistoricoSessaoRepository(stringConexao))
            {
                repository.Inserir(historicoSessao);
                repository.Salvar();
            }
        }

        /// <summary>
        /// JSON counterpart: ConvertJsonToLogin replaces the dictionary step, and the rest is
        /// unchanged.
        /// </summary>
        public void HistoricoSessao(string json, DateTime dataSessao, DateTime? dataExpiracao, string tokenInterno, string tokenExterno)
        {
            var historicoSessao = new data.access.Entities.HistoricoSessao
            {
                DataSessao = dataSessao,
                DataExpiracao = dataExpiracao,
                TokenInterno = tokenInterno,
                TokenExterno = tokenExterno
            };

            var logins = convertData.ConvertJsonToLogin(json);

            var erros = Validation.ValidationErrors(logins);

            if (erros.Any())
            {
                Exception inner = new Exception();
                foreach (var erro in erros)
                {
                    inner = new Exception(erro.ErrorMessage, inner);
                }

                throw new ArgumentException("Erro na validação dos dados", inner);
            }

            historicoSessao.Logins = logins;

            using (var repository = new data.access.Repositories.HistoricoSessaoRepository(stringConexao))
            {
                repository.Inserir(historicoSessao);
                repository.Salvar();
            }
        }

        /// <summary>
        /// Same paging round trip, against RequisicaoRepository.
        /// </summary>
        public List<data.access.Entities.Requisicao> ListarRequisicao(ref PagingInfo pagingInfo, List<SearchField> searchField)
        {
            List<data.access.Entities.Requisicao> requisicao;

            var pagingInfoDataAccess = convertData.ConvertPagingInfoToDataAccess(pagingInfo);
            var searchFieldDataAccess = convertData.ConvertSeachFieldToDataAcess(searchField);

            using (var repository = new data.access.Repositories.RequisicaoRepository(stringConexao))
            {
                requisicao = repository.ListarTodos(ref pagingInfoDataAccess, searchFieldDataAccess);
            }

            pagingInfo = convertData.ConvertPagingInfoToLogger(pagingInfoDataAccess);

            return requisicao;
        }

        public data.access.Entities.Requisicao ObterRequisicao(long id)
        {
            data.access.Entities.Requisicao requisicao;

            using (var repository = new data.access.Repositories.RequisicaoRepository(stringConexao))
            {
                requisicao = repository.ObterPorChave(id);
            }

            return requisicao;
        }

        /// <summary>
        /// Builds a Requisicao whose Parametros list holds, in this order, an optional file
        /// parameter named "Arquivo", the header entries and the body entries. Unlike most writers,
        /// it inserts with InserirComRetorno, makes no Salvar call and returns the generated Id,
        /// which callers pass to Resposta as idRequisicao.
        /// </summary>
        public long Requisicao(
            object cabecalho, object corpo,
            string url, string metodo, string token, object arquivo = null)
        {
            long id;

            var convertidoCabecalho = convertData.ConvertObjectToDictionary(cabecalho);
            var convertidoCorpo = convertData.ConvertObjectToDictionary(corpo);

            var requisicao = new data.access.Entities.Requisicao
            {
                Data = DateTime.Now,
                Metodo = metodo,
                Url = url
            };
            var parametros = new List<data.access.Entities.Parametro>();

            // arquivo must be a Dictionary<string, object> at run time; any other non-null type
            // makes the cast below throw InvalidCastException before anything is stored. The file
            // parameter is added before AddRange, so it comes first in the list.
            if (arquivo != null)
            {
                var parametro = new data.access.Entities.Parametro
                {
                    Nome = "Arquivo",
                    Cabecalho = false
                };

                parametro.Arquivos.Add(convertData.ConvertDictionaryToArquivo((Dictionary<string, object>)arquivo));

                parametros.Add(parametro);
            }

            // The second argument is true for the header dictionary and false for the body, the
            // same flag the file parameter sets through Cabecalho. The remaining arguments are
            // false, 0 and null here, while Resposta passes true, its idRequisicao and, in its
            // JSON overload, the response id.
            var cabecalhoRequisicao = convertData.ConvertDictionaryToParametro(convertidoCabecalho, true,
                                                                                    false, 0, null);
            var corpoRequisicao = convertData.ConvertDictionaryToParametro(convertidoCorpo, false,
                                                                                    false, 0, null);

            parametros.AddRange(cabecalhoRequisicao);
            parametros.AddRange(corpoRequisicao);

            requisicao.Parametros = parametros;

            // Validation runs after Parametros is assigned, on the whole Requisicao entity.
            var erros = Validation.ValidationErrors(requisicao);

            if (erros.Any())
            {
                Exception inner = new Exception();
                foreach (var erro in erros)
                {
                    inner = new Exception(erro.ErrorMessage, inner);
                }

                throw new ArgumentException("Erro na validação dos dados", inner);
            }

            if (token != null)
            {
                using (var repository = new data.access.Repositories.HistoricoSessaoRepository(stringConexao))
                {
                    requisicao.IdHistoricoSessao = repository.ObterPorToken(token);
                }
            }

            using (var repository = new data.access.Repositories.RequisicaoRepository(stringConexao))
            {
                // The id comes from the entity returned by InserirComRetorno; no Salvar follows in
                // this method.
                id = repository.InserirComRetorno(requisicao).Id;
            }
            return id;
        }

        /// <summary>
        /// JSON counterpart: header, body and file arrive as strings and are converted with
        /// ConvertJsonToParametro and ConvertJsonToArquivo. The parameter order, validation, token
        /// lookup and returned id match the object overload.
        /// </summary>
        public long Requisicao(
            string cabecalho, string corpo,
            string url, string metodo, string token, string arquivo = null)
        {
            var requisicao = new data.access.Entities.Requisicao
            {
                Data = DateTime.Now,
                Metodo = metodo,
                Url = url
            };
            var parametros = new List<data.access.Entities.Parametro>();

            if (arquivo != null)
            {
                var parametro = new data.access.Entities.Parametro
                {
                    Nome = "Arquivo",
                    Cabecalho = false
                };

                parametro.Arquivos.Add(convertData.ConvertJsonToArquivo(arquivo));

                parametros.Add(parametro);
            }

            var cabecalhoRequisicao = convertData.ConvertJsonToParametro(cabecalho, true, false, 0, null);
            var corpoRequisicao = convertData.ConvertJsonToParametro(corpo, false, false, 0, null);

            parametros.AddRange(cabecalhoRequisicao);
            parametros.AddRange(corpoRequisicao);

            requisicao.Parametros = parametros;

            var erros = Validation.ValidationErrors(requisicao);

            if (erros.Any())
            {
                Exception inner = new Exception();
                foreach (var erro in erros)
                {
                    inner = new Exception(erro.ErrorMessage, inner);
                }

                throw new ArgumentException("Erro na validação dos dados", inner);
            }

            if (token != null)
            {
                using (var repository = new data.access.Repositories.HistoricoSessaoRepository(stringConexao))
                {
                    requisicao.IdHistoricoSessao = repository.ObterPorToken(token);
                }
            }

            long id;
            using (var repository = new data.access.Repositories.RequisicaoRepository(stringConexao))
            {
                id = repository.InserirComRetorno(requisicao).Id;
            }
            return id;
        }

        /// <summary>
        /// Same paging round trip, against TentativaLoginRepository.
        /// </summary>
        public List<data.access.Entities.TentativaLogin> ListarTentativaLogin(ref PagingInfo pagingInfo, List<SearchField> searchField)
        {
            List<data.access.Entities.TentativaLogin> tentativaLogin;

            var pagingInfoDataAccess = convertData.ConvertPagingInfoToDataAccess(pagingInfo);
            var searchFieldDataAccess = convertData.ConvertSeachFieldToDataAcess(searchField);

            using (var repository = new data.access.Repositories.TentativaLoginRepository(stringConexao))
            {
                tentativaLogin = repository.ListarTodos(ref pagingInfoDataAccess, searchFieldDataAccess);
            }

            pagingInfo = convertData.ConvertPagingInfoToLogger(pagingInfoDataAccess);

            return tentativaLogin;
        }

        public data.access.Entities.TentativaLogin ObterTentativaLogin(long id)
        {
            data.access.Entities.TentativaLogin tentativaLogin;

            using (var repository = new data.access.Repositories.TentativaLoginRepository(stringConexao))
            {
                tentativaLogin = repository.ObterPorChave(id);
            }

            return tentativaLogin;
        }

        /// <summary>
        /// Records one login attempt. Header entries (flag true) and then body entries (flag false)
        /// become ParametroTentativaLogin rows on a single TentativaLogin, which is validated as a
        /// whole and then inserted and saved. No token or session lookup is involved.
        /// </summary>
        public void TentativaLogin(object cabecalho, object corpo, byte idTipoLogin, bool sucesso)
        {
            var convertidoCabecalho = convertData.ConvertObjectToDictionary(cabecalho);
            var convertidoCorpo = convertData.ConvertObjectToDictionary(corpo);

            var tentativaLogin = new data.access.Entities.TentativaLogin
            {
                IdTipoLogin = idTipoLogin,
                Sucesso = sucesso,
                Data = DateTime.Now
            };

            var cabecalhoTentativaLogin = convertData.ConvertDictionaryToParametroTentativaLogin(convertidoCabecalho, true);
            var corpoTentativaLogin = convertData.ConvertDictionaryToParametroTentativaLogin(convertidoCorpo, false);
            // A fresh list is filled with the header rows first and the body rows after them.
            var parametrosTentativaLogin = new List<data.access.Entities.ParametroTentativaLogin>();

            parametrosTentativaLogin.AddRange(cabecalhoTentativaLogin);
            parametrosTentativaLogin.AddRange(corpoTentativaLogin);

            tentativaLogin.ParametrosTentativaLogin = parametrosTentativaLogin;

            var erros = Validation.ValidationErrors(tentativaLogin);

            if (erros.Any())
            {
                Exception inner = new Exception();
                foreach (var erro in erros)
                {
                    inner = new Exception(erro.ErrorMessage, inner);
                }

                throw new ArgumentException("Erro na validação dos dados", inner);
            }

            using (var repository = new data.access.Repositories.TentativaLoginRepository(stringConexao))
            {
                repository.Inserir(tentativaLogin);
                repository.Salvar();
            }
        }

        /// <summary>
        /// JSON counterpart using ConvertJsonToParametroTentativaLogin; otherwise the steps match
        /// the object overload.
        /// </summary>
        public void TentativaLogin(string cabecalho, string corpo, byte idTipoLogin, bool sucesso)
        {
            var tentativaLogin = new data.access.Entities.TentativaLogin
            {
                IdTipoLogin = idTipoLogin,
                Sucesso = sucesso,
                Data = DateTime.Now
            };

            var cabecalhoTentativaLogin = convertData.ConvertJsonToParametroTentativaLogin(cabecalho, true);
            var corpoTentativaLogin = convertData.ConvertJsonToParametroTentativaLogin(corpo, false);
            var parametrosTentativaLogin = new List<data.access.Entities.ParametroTentativaLogin>();

            parametrosTentativaLogin.AddRange(cabecalhoTentativaLogin);
            parametrosTentativaLogin.AddRange(corpoTentativaLogin);

            tentativaLogin.ParametrosTentativaLogin = parametrosTentativaLogin;

            var erros = Validation.ValidationErrors(tentativaLogin);

            if (erros.Any())
            {
                Exception inner = new Exception();
                foreach (var erro in erros)
                {
                    inner = new Exception(erro.ErrorMessage, inner);
                }

                throw new ArgumentException("Erro na validação dos dados", inner);
            }

            using (var repository = new data.access.Repositories.TentativaLoginRepository(stringConexao))
            {
                repository.Inserir(tentativaLogin);
                repository.Salvar();
            }
        }

        /// <summary>
        /// Stores a response for an existing request identified by idRequisicao, such as the id
        /// returned by Requisicao. The file and fallback parameters set IdRequisicao directly, and
        /// the converters receive it with a null response id. The Resposta and its Parametros then
        /// go through a single Inserir and Salvar.
        /// </summary>
        public void Resposta(long idRequisicao, object cabecalho, object corpo, string status,
                              bool erro, object arquivo = null)
        {
            var convertidoCabecalho = convertData.ConvertObjectToDictionary(cabecalho);
            var convertidoCorpo = convertData.ConvertObjectToDictionary(corpo);

            var resposta = new data.access.Entities.Resposta
            {
                Status = status,
                Erro = erro,
                Data = DateTime.Now
            };
            var parametros = new List<data.access.Entities.Parametro>();

            // Same cast rule as in Requisicao: a non-null arquivo that is not a Dictionary<string,
            // object> throws InvalidCastException.
            if (arquivo != null)
            {
                var parametro = new data.access.Entities.Parametro
                {
                    IdRequisicao = idRequisicao,
                    Nome = "Arquivo",
                    Cabecalho = false
                };

                parametro.Arquivos.Add(convertData.ConvertDictionaryToArquivo((Dictionary<string, object>)arquivo));

                parametros.Add(parametro);
            }

            var cabecalhoResposta = convertData.ConvertDictionaryToParametro(convertidoCabecalho, true,
                                                                                    true, idRequisicao, null);
            var corpoResposta = convertData.ConvertDictionaryToParametro(convertidoCorpo, false,
                                                                                    true, idRequisicao, null);

            parametros.AddRange(cabecalhoResposta);
            parametros.AddRange(corpoResposta);

            resposta.Parametros = parametros;

            // Guarantees at least one parameter row. When no file is given and both converters
            // return no parameters, one "No-Content" parameter with Cabecalho false is added.
            // resposta.Parametros is the same list as parametros, so the row is added to that
            // list.
            if (!resposta.Parametros.Any())
            {
                resposta.Parametros.Add(new data.access.Entities.Parametro { IdRequisicao = idRequisicao, Nome = "No-Content", Cabecalho = false });
            }

            var erros = Validation.ValidationErrors(resposta);

            if (erros.Any())
            {
                Exception inner = new Exception();
                foreach (var erroValidacao in erros)
                {
                    inner = new Exception(erroValidacao.ErrorMessage, inner);
                }

                throw new ArgumentException("Erro na validação dos dados", inner);
            }

            using (var repository = new data.access.Repositories.RespostaRepository(stringConexao))
            {
                repository.Inserir(resposta);
                repository.Salvar();
            }
        }

        /// <summary>
        /// Each parameter here carries both idRequisicao and the new response id. The list is never
        /// assigned to resposta.Parametros, so the parameters point to the response only through
        /// those ids.
        /// </summary>
        public void Resposta(long idRequisicao, string cabecalho, string corpo, string status,
                              bool erro, string arquivo = null)
        {
            var resposta = new data.access.Entities.Resposta
            {
                Status = status,
                Erro = erro,
                Data = DateTime.Now
            };
            var parametros = new List<data.access.Entities.Parametro>();

            // The response is inserted first because the parameters built below need its
            // generated id. The parameters are then saved separately through
            // ParametroRepository.
            long id = 0;

            // id keeps the value returned by InserirComRetorno and is then used as IdResposta on
            // the file and fallback parameters and as the last converter argument.
            using (var repository = new data.access.Repositories.RespostaRepository(stringConexao))
            {
                id = repository.InserirComRetorno(resposta).Id;
            }

            if (arquivo != null)
            {
                var parametro = new data.access.Entities.Parametro
                {
                    IdRequisicao = idRequisicao,
                    IdResposta = id,
                    Nome = "Arquivo",
                    Cabecalho = false
                };

                parametro.Arquivos.Add(convertData.ConvertJsonToArquivo(arquivo));

                parametros.Add(parametro);
            }

            var cabecalhoResposta = convertData.ConvertJsonToParametro(cabecalho, true,
                                                                                    true, idRequisicao, id);
            var corpoResposta = convertData.ConvertJsonToParametro(corpo, false,
                                                                                    true, idRequisicao, id);

            parametros.AddRange(cabecalhoResposta);
            parametros.AddRange(corpoResposta);

            // Same fallback as the object overload, with IdResposta also set so the "No-Content"
            // row points at the stored response.
            if (!parametros.Any())
            {
                parametros.Add(new data.access.Entities.Parametro { IdRequisicao = idRequisicao, IdResposta = id, Nome = "No-Content", Cabecalho = false });
            }

            var erros = Validation.ValidationErrors(resposta);

            if (erros.Any())
            {
                Exception inner = new Exception();
                foreach (var erroValidacao in erros)
                {
                    inner = new Exception(erroValidacao.ErrorMessage, inner);
                }

                throw new ArgumentException("Erro na validação dos dados", inner);
            }

            // Only the parameters are written here; the response row was stored before the
            // parameters were built.
            using (var repository = new data.access.Repositories.ParametroRepository(stringConexao))
            {
                repository.InserirVarios(parametros);
                repository.Salvar();
            }
        }

        /// <summary>
        /// Same paging round trip, against ExcecaoRepository.
        /// </summary>
        public List<data.access.Entities.Excecao> ListarExcecao(ref PagingInfo pagingInfo, List<SearchField> searchField)
        {
            List<data.access.Entities.Excecao> excecoes;

            var pagingInfoDataAccess = convertData.ConvertPagingInfoToDataAccess(pagingInfo);
            var searchFieldDataAccess = convertData.ConvertSeachFieldToDataAcess(searchField);

            using (var repository = new data.access.Repositories.ExcecaoRepository(stringConexao))
            {
                excecoes = repository.ListarTodos(ref pagingInfoDataAccess, searchFieldDataAccess);
            }

            pagingInfo = convertData.ConvertPagingInfoToLogger(pagingInfoDataAccess);

            return excecoes;
        }

        public data.access.Entities.Excecao ObterExcecao(long id)
        {
            data.access.Entities.Excecao excecao;

            using (var repository = new data.access.Repositories.ExcecaoRepository(stringConexao))
            {
                excecao = repository.ObterPorChave(id);
            }

            return excecao;
        }

        /// <summary>
        /// Converts the exception with ConvertExceptionToData and stores it with no validation
        /// step. A non-null token links the record to a session through ObterPorToken before
        /// Inserir and Salvar.
        /// </summary>
        public void Excecao(Exception exception, string token)
        {
            var excecao = convertData.ConvertExceptionToData(exception);

            if (token != null)
            {
                using (var repository = new data.access.Repositories.HistoricoSessaoRepository(stringConexao))
                {
                    excecao.IdHistoricoSessao = repository.ObterPorToken(token);
                }
            }

            using (var repository = new data.access.Repositories.ExcecaoRepository(stringConexao))
            {
                repository.Inserir(excecao); 
                repository.Salvar();
            }
        }
    }
}
