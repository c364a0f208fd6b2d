/*
 * Contract for turning logger-side data into data-access entities. It covers objects to nested
 * dictionaries, JSON text or such dictionaries to Login, ParametroTentativaLogin,
 * DetalheMovimentacao and Parametro lists, exceptions to Excecao, and paging and search fields
 * between the two layers. Because of the using directive, an unqualified PagingInfo here is the
 * data-access type, while Auxiliaries.PagingInfo is the logger's own.
 */
using elnotec.logger.data.access.Entities.Auxiliaries;
using System;
using System.Collections.Generic;

namespace elnotec.logger.Interfaces
{
    public interface IConvertData
    {
        /// <summary>
        /// tipoPai is the type of the object that holds obj. Nested properties of that type, and
        /// collections whose element type it is, are skipped.
        /// </summary>
        Dictionary<string, object> ConvertObjectToDictionary(object obj, Type tipoPai = null);

        List<Dictionary<string, object>> ConvertObjectToDictionary(IEnumerable<object> objList);

        T ConvertJsonToObject<T>(string json);

        List<data.access.Entities.Login> ConvertJsonToLogin(string json);

        List<data.access.Entities.ParametroTentativaLogin> ConvertJsonToParametroTentativaLogin(string json, bool cabecalho);

        List<data.access.Entities.DetalheMovimentacao> ConvertJsonToDetalheMovimentacao(string json, string tabela);

        /// <summary>
        /// idRequisicao and idResposta are stamped on every node of the returned tree.
        /// </summary>
        List<data.access.Entities.Parametro> ConvertJsonToParametro(string json, bool cabecalho, bool resposta, long idRequisicao = 0, long? idResposta = null);

        List<data.access.Entities.Login> ConvertDictionaryToLogin(IDictionary<string, object> dictionary);

        List<data.access.Entities.ParametroTentativaLogin> ConvertDictionaryToParametroTentativaLogin(IDictionary<string, object> dictionary, bool cabecalho);

        List<data.access.Entities.DetalheMovimentacao> ConvertDictionaryToDetalheMovimentacao(IDictionary<string, object> dictionary, string tabela);

        List<data.access.Entities.Parametro> ConvertDictionaryToParametro(IDictionary<string, object> dictionary, bool cabecalho, bool resposta, long idRequisicao = 0, long? idResposta = null);

        data.access.Entities.Excecao ConvertExceptionToData(Exception exception);

        PagingInfo ConvertPagingInfoToDataAccess(Auxiliaries.PagingInfo pagingInfo);

        Auxiliaries.PagingInfo ConvertPagingInfoToLogger(data.access.Entities.Auxiliaries.PagingInfo pagingInfo);

        List<data.access.Entities.Auxiliaries.SearchField> ConvertSeachFieldToDataAcess(List<Auxiliaries.SearchField> searchFields);
    }
}
