/*
 * Generic Entity Framework repository: each instance opens its own LoggerContext from a connection
 * string, and every method works on the DbSet of TEntity in that context. Inserts, updates and
 * deletes only stage changes until Salvar calls SaveChanges; InserirComRetorno is the one that
 * saves at once. Listing and single-row lookups turn SearchField lists into a predicate through
 * Filtros, which first widens date upper bounds in place and then hands the name/value pairs to
 * ExpressionHelper.
 */
using elnotec.logger.data.access.Contexts;
using elnotec.logger.data.access.Entities.Auxiliaries;
using elnotec.logger.data.access.Helpers.ExpressionHelpers;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Data.Entity.Validation;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;

namespace elnotec.logger.data.access.Repositories
{
    public class RepositoryBase<TEntity> : IDisposable where TEntity : class
    {
        protected LoggerContext context;

        public RepositoryBase(string stringConexao)
        {
            context = new LoggerContext(stringConexao);
        }

        /// <summary>
        /// Pages when either PaginaAtual or ItensPorPagina is nonzero; when both are zero it
        /// returns every matching row and leaves TotalItens unset.
        /// </summary>
        public virtual List<TEntity> ListarTodos(ref PagingInfo pagingInfo, List<SearchField> parametrosFiltro = null)
        {
            int pagina = pagingInfo.PaginaAtual;
            int itensPorPagina = pagingInfo.ItensPorPagina;

            // The constant OrderBy gives EF the sorted input that Skip requires, without imposing
            // any meaningful row order.
            var query = from c in context.Set<TEntity>().OrderBy(x => true)
                        select c;

            if (parametrosFiltro != null && parametrosFiltro.Count > 0)
            {
                query = from c in query.Where(Filtros(parametrosFiltro))
                        select c;
            }

            if (pagina == 0 && itensPorPagina == 0)
            {
                return query.ToList();
            }
            else
            {
                // Pages are 1-based, so page 3 with 20 items skips 40 and takes rows 41 to 60;
                // TotalItens is counted before Skip/Take, so it is the full filtered total.
                var skip = (pagina - 1) * itensPorPagina;
                pagingInfo.TotalItens = query.Count();
                return query.Skip(() => skip).Take(() => itensPorPagina).ToList();
            }
        }

        public virtual void Inserir(TEntity entidade)
        {
            context.Set<TEntity>().Add(entidade);
        }

        /// <summary>
        /// Saves immediately, so any store-generated values are set on the returned instance; this
        /// also flushes every other pending change in the context.
        /// </summary>
        public virtual TEntity InserirComRetorno(TEntity entidade)
        {
            context.Set<TEntity>().Add(entidade);
            this.Salvar();
            return entidade;
        }

        public virtual void InserirVarios(List<TEntity> entidades)
        {
            context.Set<TEntity>().AddRange(entidades);
        }

        /// <summary>
        /// Find returns null when no row has the key, and the overload used must match the CLR type
        /// of the entity's key.
        /// </summary>
        public virtual TEntity ObterPorChave(byte chave)
        {
            return context.Set<TEntity>().Find(chave);
        }

        public virtual TEntity ObterPorChave(int chave)
        {
            return context.Set<TEntity>().Find(chave);
        }

        public virtual TEntity ObterPorChave(long chave)
        {
            return context.Set<TEntity>().Find(chave);
        }

        /// <summary>
        /// SingleOrDefault yields null for no match and throws when several rows match; Filtros may
        /// rewrite values inside parametrosFiltro.
        /// </summary>
        public virtual TEntity ObterPorFiltro(List<SearchField> parametrosFiltro)
        {
            var query = from c in context.Set<TEntity>().OrderBy(x => true).Where(Filtros(parametrosFiltro))
                        select c;

            return query.SingleOrDefault();
        }

        /// <summary>
        /// Attaching and then marking the entity Modified makes SaveChanges update every mapped
        /// column, not just the changed ones.
        /// </summary>
        public virtual void Alterar(TEntity entidade)
        {
            var entry = context.Entry(entidade);
            context.Set<TEntity>().Attach(entidade);
            entry.State = EntityState.Modified;
        }

        public virtual void Excluir(byte chave)
        {
            TEntity entidade = this.ObterPorChave(chave);
            context.Set<TEntity>().Remove(entidade);
        }

        public virtual void Excluir(int chave)
        {
            TEntity entidade = this.ObterPorChave(chave);
            context.Set<TEntity>().Remove(entidade);
        }

        public virtual void Excluir(long chave)
        {
            TEntity entidade = this.ObterPorChave(chave);
            context.Set<TEntity>().Remove(entidade);
        }

        /// <summary>
        /// Returns the count SaveChanges reports; validation failures are rethrown with the entity
        /// type and each "property: message" pair listed in the inner exception's message.
        /// </summary>
        public virtual int Salvar()
        {
            try
            {
                return context.SaveChanges();
            }
            catch (DbEntityValidationException ex)
            {
                string errorMessage = "EntityValidationErrors: \n";
                foreach (var eve in ex.EntityValidationErrors)
                {
                    errorMessage += eve.Entry.Entity.GetType().ToString() + "\n";
                    foreach (var ve in eve.ValidationErrors)
                    {
                        errorMessage += ve.PropertyName +
                            ": " + ve.ErrorMessage + "\n";
                    }
                }
                throw new Exception(ex.Message, new Exception(errorMessage));
            }
            catch (Exception ex)
            {
                throw ex;
            }

        }

        /// <summary>
        /// Mutates the value of each "_max" entry before the predicate is built; names must be
        /// unique, because ToDictionary throws on a repeated name.
        /// </summary>
        public virtual Expression<Func<TEntity, bool>> Filtros(List<SearchField> parametros)
        {
            DateTime dataConvertida;
            // Adjusts upper date bounds so a bare day covers its whole length, e.g. a "_max" of
            // 10/05/2020 00:00:00 becomes 10/05/2020 23:59:59.999. A "_max" without a matching
            // "_min" entry is treated as a bound that differs from its minimum.
            foreach (var parametro in parametros.Where(p => p.name.Contains("_max") && p.value != null))
            {
                // When min and max are equal, the max moves to the end of that day whatever its
                // time, e.g. both "2020-05-10 08:00:00" gives "2020-05-11 07:59:59.999";
                // Convert.ToDateTime parses with the current culture.
                if (parametros.Where(p => p.name == parametro.name.Replace("_max", "_min")).SingleOrDefault()?.value ==  parametro.value)
                {
                    parametro.value = Convert.ToDateTime(parametro.value).AddDays(1).AddMilliseconds(-1).ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture);
                }
                else
                {
                    try
                    {
                        // ISO UTC input is tried first, e.g. "2020-05-10T00:00:00.000Z";
                        // AdjustToUniversal keeps it as UTC midnight, so it becomes "2020-05-10
                        // 23:59:59.999".
                        dataConvertida = DateTime.ParseExact(parametro.value, "yyyy-MM-ddTHH:mm:ss.fffZ", CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal);
                    }
                    catch (Exception)
                    {
                        dataConvertida = DateTime.ParseExact(parametro.value, "dd/MM/yyyy HH:mm:ss", CultureInfo.InvariantCulture);
                    }
                    // Only a bound with no time part is widened; a max such as 10/05/2020 18:30:00
                    // stays as given.
                    if (dataConvertida.Hour == 0 && dataConvertida.Minute == 0 && dataConvertida.Second == 0)
                    {
                        parametro.value = dataConvertida.AddDays(1).AddMilliseconds(-1).ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture);
                    }
                }
            }

            return ExpressionHelper.GenerateWhereExpressions<TEntity>(parametros.ToDictionary(p => p.name, p => p.value));
        }

        #region IDisposable

        public virtual void Dispose()
        {
            context.Dispose();
        }

        #endregion
    }
}
