/*
 * Turns logger input into data-access entities. Objects become nested dictionaries by reflection,
 * and JSON text or such dictionaries become flat Login, ParametroTentativaLogin and
 * DetalheMovimentacao rows or a Parametro tree; exceptions, paging and search fields are mapped as
 * well. In the dictionary shape made by ConvertObjectToDictionary, a collection property becomes a
 * List<Dictionary<string, object>>, and that is the shape the ConvertDictionaryTo methods walk.
 * Each JSON method and its dictionary twin recurse the same way: nested objects recurse, elements
 * of an array or list recurse one by one, and other values become a row or a leaf. The class has
 * no fields, so calls can come in any order.
 */
using elnotec.logger.data.access.Entities;
using elnotec.logger.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using elnotec.logger.data.access.Entities.Auxiliaries;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace elnotec.logger.Concrets
{
    public class ConvertData : IConvertData
    {
        /// <summary>
        /// No serializer settings are passed; the members of T decide which JSON members are read.
        /// </summary>
        public T ConvertJsonToObject<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json);
        }

        /// <summary>
        /// Walks obj's public instance properties, skipping those marked JsonIgnore, and stores
        /// each under its property name. A primitive or a type in TiposPropriedades.tipos is stored
        /// as its raw value, a collection as a list of dictionaries, and any other object as a
        /// nested dictionary. tipoPai is the type of the object that holds obj, and it stops a
        /// child from recursing back into its parent. A null obj gives null.
        /// </summary>
        public Dictionary<string, object> ConvertObjectToDictionary(object obj, Type tipoPai = null)
        {
            if (obj != null)
            {
                Dictionary<string, object> item = new Dictionary<string, object>();

                var props = obj.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public).Where(p => p.GetCustomAttribute(typeof(JsonIgnoreAttribute)) == null);

                foreach (var prop in props)
                {
                    // A null value of such a property is still stored, as a null entry under its
                    // name.
                    if (prop.PropertyType.IsPrimitive || TiposPropriedades.tipos.Contains(prop.PropertyType))
                    {
                        item.Add(prop.Name, prop.GetValue(obj));
                    }
                    else if (prop.PropertyType.IsArray || prop.PropertyType.Name.Contains("List") || prop.PropertyType.Name.Contains("ICollection") || prop.PropertyType.Name.Contains("IEnumerable"))
                    {
                        // Collections are recognised by being arrays or by their type name, so
                        // properties typed List<T>, ICollection<T> or IEnumerable<T> qualify. A
                        // collection whose first generic argument is the parent type is left out
                        // entirely. An array has no generic arguments, so it is never left out
                        // this way.
                        if (tipoPai == null || tipoPai != prop.PropertyType.GenericTypeArguments.FirstOrDefault())
                        {
                            var valuesList = new List<Dictionary<string, object>>();
                            var valores = prop.GetValue(obj);

                            // A null collection skips the loop, so its key still gets an empty
                            // list.
                            if (valores != null)
                            {
                                // The enumerator is reached through reflection, so this works for
                                // whatever concrete type the property holds at run time.
                                var metodo = valores.GetType().GetMethod("GetEnumerator");
                                var enumerador = metodo.Invoke(valores, null);

                                metodo = enumerador.GetType().GetMethod("MoveNext");

                                while ((bool)metodo.Invoke(enumerador, null))
                                {
                                    var valor = enumerador.GetType().GetProperties().Where(i => i.Name == "Current").SingleOrDefault().GetValue(enumerador);

                                    // Each element becomes its own dictionary, with the current
                                    // object's type passed down as the parent type; a primitive or
                                    // text element is kept under the collection's name.
                                    if (valor != null && (valor.GetType().IsPrimitive || TiposPropriedades.tipos.Contains(valor.GetType())))
                                    {
                                        valuesList.Add(new Dictionary<string, object> { { prop.Name, valor } });
                                    }
                                    else
                                    {
                                        // A null element also reaches this branch; the recursive
                                        // call returns null for it, so the list gets a null entry.
                                        valuesList.Add(ConvertObjectToDictionary(valor, obj.GetType()));
                                    }
                                }
                            }

                            item.Add(prop.Name, valuesList);
                        }
                    }
                    else
                    {
                        // A nested object of the parent's type is skipped, so a child pointing
                        // back to its parent does not recurse forever.
                        if (tipoPai == null || tipoPai != prop.PropertyType)
                        {
                            // A null nested object is left out with no key at all, unlike a null
                            // primitive, which is kept as a null entry.
                            if (prop.GetValue(obj) != null)
                            {
                                // obj's type is passed as the parent type, so inside the nested
                                // object any property of obj's type is skipped.
                                item.Add(prop.Name, ConvertObjectToDictionary(prop.GetValue(obj), obj.GetType()));
                            }
                        }
                    }
                }

                return item;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Converts each element with no parent type and keeps their order. A null list gives an
        /// empty list, and a null element gives a null entry.
        /// </summary>
        public List<Dictionary<string, object>> ConvertObjectToDictionary(IEnumerable<object> objList)
        {
            var dicList = new List<Dictionary<string, object>>();
            if (objList != null)
            {
                foreach (var obj in objList)
                {
                    dicList.Add(ConvertObjectToDictionary(obj));
                }
            }

            return dicList;
        }

        /// <summary>
        /// Flattens a JSON object into Login rows: one row per scalar at any depth, named by its
        /// own key, with the nesting dropped. For example, {"a":{"b":1},"c":[2,3]} gives (b,"1"),
        /// (c,"2") and (c,"3"). A null json gives an empty list.
        /// </summary>
        public List<Login> ConvertJsonToLogin(string json)
        {
            var listLogins = new List<Login>();

            if (json != null)
            {
                // The text must hold a JSON object at its root for JObject.Parse to accept it.
                JObject objetoJson = JObject.Parse(json);

                foreach (var item in objetoJson)
                {
                    if (item.Value is JObject)
                    {
                        // The recursion goes through text: the child object is serialized and then
                        // parsed again by the nested call.
                        listLogins.AddRange(ConvertJsonToLogin(item.Value.ToString()));
                    }
                    else if (item.Value is JArray)
                    {
                        foreach (var item2 in item.Value)
                        {
                            // A scalar element is wrapped as a one-property object under the
                            // array's key, so it comes back as a row named after the array.
                            listLogins.AddRange(ConvertJsonToLogin(item2 is JObject ? item2.ToString() : new JObject(new JProperty(item.Key, item2)).ToString()));
                        }
                    }
                    else
                    {
                        listLogins.Add(new Login
                                       {
                                           Descricao = item.Key,
                                           Valor = item.Value == null ? null : item.Value.ToString()
                                       });
                    }
                }
            }

            return listLogins;
        }

        /// <summary>
        /// Same flattening as ConvertJsonToLogin, tagging each value with the cabecalho flag.
        /// </summary>
        public List<ParametroTentativaLogin> ConvertJsonToParametroTentativaLogin(string json, bool cabecalho)
        {
            var listParametroTentativaLogin = new List<ParametroTentativaLogin>();

            if (json != null)
            {
                JObject objetoJson = JObject.Parse(json);

                foreach (var item in objetoJson)
                {
                    if (item.Value is JObject)
                    {
                        // cabecalho is passed down unchanged through every level, so all rows from
                        // one call share it.
                        listParametroTentativaLogin.AddRange(ConvertJsonToParametroTentativaLogin(item.Value.ToString(), cabecalho));
                    }
                    else if (item.Value is JArray)
                    {
                        foreach (var item2 in item.Value)
                        {
                            listParametroTentativaLogin.AddRange(ConvertJsonToParametroTentativaLogin(item2 is JObject ? item2.ToString() : new JObject(new JProperty(item.Key, item2)).ToString(), cabecalho));
                        }
                    }
                    else
                    {
                        listParametroTentativaLogin.Add(new ParametroTentativaLogin
                                                        {
                                                            Valor = item.Value == null ? null : item.Value.ToString(),
                                                            Descricao = item.Key,
                                                            Cabecalho = cabecalho
                                                        });
                    }
                }
            }

            return listParametroTentativaLogin;
        }

        /// <summary>
        /// Flattens JSON into column/value rows. A nested object or array uses its own key as the
        /// table name of the rows under it.
        /// </summary>
        public List<DetalheMovimentacao> ConvertJsonToDetalheMovimentacao(string json, string tabela)
        {
            var listDetalheMovimentacao = new List<DetalheMovimentacao>();

            if (json != null)
            {
                JObject objetoJson = JObject.Parse(json);

                foreach (var item in objetoJson)
                {
                    if (item.Value is JObject)
                    {
                        // The nested object's key replaces tabela for its rows, so only top-level
                        // scalars use the caller's tabela. For example, with tabela "Pedido",
                        // {"id":1,"cliente":{"nome":"x"}} gives (Pedido,id,"1") and
                        // (cliente,nome,"x").
                        listDetalheMovimentacao.AddRange(ConvertJsonToDetalheMovimentacao(item.Value.ToString(), item.Key));
                    }
                    else if (item.Value is JArray)
                    {
                        foreach (var item2 in item.Value)
                        {
                            // Each array element is read as a table named after the array. A
                            // scalar element yields a row whose table and column are both the
                            // array's key.
                            listDetalheMovimentacao.AddRange(ConvertJsonToDetalheMovimentacao(item2 is JObject ? item2.ToString() : new JObject(new JProperty(item.Key, item2)).ToString(), item.Key));
                        }
                    }
                    else
                    {
                        listDetalheMovimentacao.Add(new DetalheMovimentacao
                                                    {
                                                        Tabela = tabela,
                                                        NomeColuna = item.Key,
                                                        ValorColuna = item.Value == null ? null : item.Value.ToString()
                                                    });
                    }
                }
            }

            return listDetalheMovimentacao;
        }

        /// <summary>
        /// Unlike the flat converters, this keeps the nesting. Every key becomes a Parametro: a
        /// nested object or array gives it Filhos and leaves Valor unset, while a scalar gives it
        /// Valor. For example, {"a":{"b":1}} gives a with Filhos [b with Valor "1"]. Every node at
        /// every depth shares cabecalho, resposta, idRequisicao and idResposta.
        /// </summary>
        public List<Parametro> ConvertJsonToParametro(string json, bool cabecalho, bool resposta, long idRequisicao = 0, long? idResposta = null)
        {
            var listParametro = new List<Parametro>();

            if (json != null)
            {
                JObject objetoJson = JObject.Parse(json);

                foreach (var item in objetoJson)
                {
                    Parametro param = new Parametro
                    {
                        Nome = item.Key,
                        Cabecalho = cabecalho,
                        ParametroResposta = resposta,
                        IdRequisicao = idRequisicao,
                        IdResposta = idResposta
                    };

                    if (item.Value is JObject)
                    {
                        param.Filhos = ConvertJsonToParametro(item.Value.ToString(), cabecalho, resposta, idRequisicao, idResposta);
                    }
                    else if (item.Value is JArray)
                    {
                        var lParam = new List<Parametro>();
                        foreach (var item2 in item.Value)
                        {
                            // Array elements are appended to the same Filhos list, so the element
                            // boundaries are not kept. An element that is not an object is kept
                            // under the array's name.
                            lParam.AddRange(ConvertJsonToParametro(item2 is JObject ? item2.ToString() : new JObject(new JProperty(item.Key, item2)).ToString(), cabecalho, resposta, idRequisicao, idResposta));
                        }
                        param.Filhos = lParam;
                    }
                    else
                    {
                        param.Valor = item.Value == null ? null : item.Value.ToString();
                    }
                    // The node is added whatever its kind, in the order the keys appear in the
                    // JSON.
                    listParametro.Add(param);
                }
            }

            return listParametro;
        }
        
        /// <summary>
        /// Deserializes into Arquivo, then returns a new Arquivo with only Nome, Formato and
        /// Caminho set from it, each through ToString.
        /// </summary>
        public Arquivo ConvertJsonToArquivo(string json)
        {
            var arq = ConvertJsonToObject<Arquivo>(json);
            
            return new Arquivo()
            {
                Nome = arq.Nome.ToString(),
                Formato = arq.Formato.ToString(),
                Caminho = arq.Caminho.ToString()
            };
        }

        /// <summary>
        /// Dictionary twin of ConvertJsonToLogin, walking the shape ConvertObjectToDictionary
        /// produces. A non-empty nested dictionary recurses. A value whose type name contains
        /// ICollection or List must be a List&lt;Dictionary&lt;string, object&gt;&gt;, and each of
        /// its dictionaries recurses. Anything else, including null and an empty dictionary,
        /// becomes one Login with its ToString as the value.
        /// </summary>
        public List<Login> ConvertDictionaryToLogin(IDictionary<string, object> dictionary)
        {
            var listLogins = new List<Login>();

            if (dictionary != null)
            {
                foreach (var item in dictionary)
                {
                    if (item.Value is Dictionary<string, object> && (item.Value as Dictionary<string, object>).Count > 0)
                    {
                        listLogins.AddRange(ConvertDictionaryToLogin((Dictionary<string, object>)item.Value));
                    }
                    else if (item.Value != null && (item.Value.GetType().Name.Contains("ICollection") || item.Value.GetType().Name.Contains("List")))
                    {
                        // A primitive element, stored by ConvertObjectToDictionary as a one-entry
                        // dictionary under the collection's name, comes back as a Login with that
                        // name. A null element adds nothing, because the recursive call returns an
                        // empty list for null.
                        foreach (var item2 in (List<Dictionary<string, object>>)item.Value)
                        {
                            listLogins.AddRange(ConvertDictionaryToLogin(item2));
                        }
                    }
                    else
                    {
                        listLogins.Add(new Login
                                       {
                                           Descricao = item.Key,
                                           Valor = item.Value == null ? null : item.Value.ToString()
                                       });
                    }
                }
            }

            return listLogins;
        }

        /// <summary>
        /// Same walk as ConvertDictionaryToLogin, with cabecalho set on every row at every depth.
        /// </summary>
        public List<ParametroTentativaLogin> ConvertDictionaryToParametroTentativaLogin(IDictionary<string, object> dictionary, bool cabecalho)
        {
            var listParametroTentativaLogin = new List<ParametroTentativaLogin>();

            if (dictionary != null)
            {
                foreach (var item in dictionary)
                {
                    if (item.Value is Dictionary<string, object> && (item.Value as Dictionary<string, object>).Count > 0)
                    {
                        listParametroTentativaLogin.AddRange(ConvertDictionaryToParametroTentativaLogin((Dictionary<string, object>)item.Value, cabecalho));
                    }
                    else if (item.Value != null && (item.Value.GetType().Name.Contains("ICollection") || item.Value.GetType().Name.Contains("List")))
                    {
                        foreach (var item2 in (List<Dictionary<string, object>>)item.Value)
                        {
                            listParametroTentativaLogin.AddRange(ConvertDictionaryToParametroTentativaLogin(item2, cabecalho));
                        }
                    }
                    else
                    {
                        listParametroTentativaLogin.Add(new ParametroTentativaLogin
                                                        {
                                                            Valor = item.Value == null ? null : item.Value.ToString(),
                                                            Descricao = item.Key,
                                                            Cabecalho = cabecalho
                                                        });
                    }
                }
            }

            return listParametroTentativaLogin;
        }

        /// <summary>
        /// Nested keys become the table name of the rows under them.
        /// </summary>
        public List<DetalheMovimentacao> ConvertDictionaryToDetalheMovimentacao(IDictionary<string, object> dictionary, string tabela)
        {
            var listDetalheMovimentacao = new List<DetalheMovimentacao>();

            if (dictionary != null)
            {
                foreach (var item in dictionary)
                {
                    if (item.Value is Dictionary<string, object> && (item.Value as Dictionary<string, object>).Count > 0)
                    {
                        // As in the JSON variant, the nested key becomes the table of the rows
                        // under it.
                        listDetalheMovimentacao.AddRange(ConvertDictionaryToDetalheMovimentacao((Dictionary<string, object>)item.Value, item.Key));
                    }
                    else if (item.Value != null && (item.Value.GetType().Name.Contains("ICollection") || item.Value.GetType().Name.Contains("List")))
                    {
                        foreach (var item2 in (List<Dictionary<string, object>>)item.Value)
                        {
                            // Every dictionary in the list takes the list's key as its table.
                            listDetalheMovimentacao.AddRange(ConvertDictionaryToDetalheMovimentacao(item2, item.Key));
                        }
                    }
                    else
                    {
                        listDetalheMovimentacao.Add(new DetalheMovimentacao
                                                    {
                                                        Tabela = tabela,
                                                        NomeColuna = item.Key,
                                                        ValorColuna = item.Value == null ? null : item.Value.ToString()
                                                    });
                    }
                }
            }

            return listDetalheMovimentacao;
        }

        /// <summary>
        /// Dictionary twin of ConvertJsonToParametro; it builds the same tree, but an empty nested
        /// dictionary is treated as a leaf whose Valor is its ToString.
        /// </summary>
        public List<Parametro> ConvertDictionaryToParametro(IDictionary<string, object> dictionary, bool cabecalho, bool resposta, long idRequisicao = 0, long? idResposta = null)
        {
            var listParametro = new List<Parametro>();

            if (dictionary != null)
            {
                foreach (var item in dictionary)
                {
                    Parametro param = new Parametro
                    {
                        Nome = item.Key,
                        Cabecalho = cabecalho,
                        ParametroResposta = resposta,
                        IdRequisicao = idRequisicao,
                        IdResposta = idResposta
                    };

                    if (item.Value is Dictionary<string, object> && (item.Value as Dictionary<string, object>).Count > 0)
                    {
                        param.Filhos = ConvertDictionaryToParametro((Dictionary<string, object>)item.Value, cabecalho, resposta, idRequisicao, idResposta);
                    }
                    else if (item.Value != null && (item.Value.GetType().Name.Contains("ICollection") || item.Value.GetType().Name.Contains("List")))
                    {
                        var lParam = new List<Parametro>();
                        // The entries of every element join one Filhos list, so element boundaries
                        // are lost. The value must be a List<Dictionary<string, object>>.
                        foreach (var item2 in (List<Dictionary<string, object>>)item.Value)
                        {
                            lParam.AddRange(ConvertDictionaryToParametro(item2, cabecalho, resposta, idRequisicao, idResposta));
                        }
                        param.Filhos = lParam;
                    }
                    else
                    {
                        param.Valor = item.Value == null ? null : item.Value.ToString();
                    }
                    listParametro.Add(param);
                }
            }

            return listParametro;
        }
        
        /// <summary>
        /// Each of the keys nome, formato and caminho must be present, or the indexer throws.
        /// </summary>
        public Arquivo ConvertDictionaryToArquivo(IDictionary<string, object> dictionary)
        {
            return new Arquivo()
            {
                Nome = dictionary["nome"].ToString(),
                Formato = dictionary["formato"].ToString(),
                Caminho = dictionary["caminho"].ToString()
            };
        }

        /// <summary>
        /// Maps the logger's PagingInfo to the data-access PagingInfo, which is the type the
        /// unqualified name refers to here. TotalDePaginas is not copied, since on the logger side
        /// it is computed from TotalItens and ItensPorPagina.
        /// </summary>
        public PagingInfo ConvertPagingInfoToDataAccess(Auxiliaries.PagingInfo pagingInfo)
        {
            PagingInfo p = new PagingInfo();
            p.ItensPorPagina = pagingInfo.ItensPorPagina;
            p.PaginaAtual = pagingInfo.PaginaAtual;
            p.TotalItens = pagingInfo.TotalItens;

            return p;
        }
        
        /// <summary>
        /// Reverse mapping. The result's TotalDePaginas follows from the copied values; for
        /// example, 45 items at 10 per page give 5.
        /// </summary>
        public Auxiliaries.PagingInfo ConvertPagingInfoToLogger(PagingInfo pagingInfo)
        {
            Auxiliaries.PagingInfo p = new Auxiliaries.PagingInfo();
            p.ItensPorPagina = pagingInfo.ItensPorPagina;
            p.PaginaAtual = pagingInfo.PaginaAtual;
            p.TotalItens = pagingInfo.TotalItens;

            return p;
        }
        
        /// <summary>
        /// Copies the name and value of each field into a data-access SearchField, keeping their
        /// order.
        /// </summary>
        public List<data.access.Entities.Auxiliaries.SearchField> ConvertSeachFieldToDataAcess(List<Auxiliaries.SearchField> searchFields)
        {
            var listSearchFieldDataAccess = new List<data.access.Entities.Auxiliaries.SearchField>();
            foreach (var searchField in searchFields)
            {
                var searchFieldD = new data.access.Entities.Auxiliaries.SearchField();

                searchFieldD.name = searchField.name;
                searchFieldD.value = searchField.value;

                listSearchFieldDataAccess.Add(searchFieldD);
            }
            return listSearchFieldDataAccess;
        }

        /// <summary>
        /// Flattens an exception and its inner exceptions into one Excecao.
        /// </summary>
        public Excecao ConvertExceptionToData(Exception exception)
        {
            string mensagem = null;
            string stackTrace = null;
            string origem = null;

            // Nome is the outer exception's type name. Data uses local time.
            Excecao e = new Excecao { Data = DateTime.Now, Nome = exception.GetType().Name };

            // Walks from the outer exception to the innermost. Messages pile up in that order,
            // each followed by "; ", so an outer "A" with an inner "B" gives "A; B; ". Source and
            // StackTrace are overwritten by each later non-null value, so the innermost exception
            // that has one wins.
            do
            {
                // mensagem starts as null, and concatenating null with a string gives just the
                // string, so the first pass needs no special case.
                mensagem = mensagem + exception.Message + "; ";
                if (exception.Source != null) origem = exception.Source;
                if (exception.StackTrace != null) stackTrace = exception.StackTrace;
                exception = exception.InnerException;
            } while (exception != null);

            e.Mensagem = mensagem;
            e.StackTrace = stackTrace;
            e.Origem = origem;

            return e;
        }
    }
}
